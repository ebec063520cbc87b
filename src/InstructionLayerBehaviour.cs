/*
 * Shows the instructions before a round and starts play on the first mouse click or Z key,
 * switching the mode to in-game and hiding itself.
 */
using UnityEngine;

public class InstructionLayerBehaviour : MonoBehaviour
{
	public static GameObject instance;
	// Use this for initialization
	void Start ()
	{
		instance = gameObject;
		
		instance.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Z)) {
			GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InGame;
			instance.SetActive (false);
		}
	}
}
