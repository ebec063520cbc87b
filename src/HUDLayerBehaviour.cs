/*
 * Publishes its object as the shared HUD handle and then hides it; Start runs only if the object
 * begins active in the scene.
 */
using UnityEngine;

public class HUDLayerBehaviour : MonoBehaviour {

	public static GameObject instance;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
