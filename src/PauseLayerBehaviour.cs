/*
 * Pause layer that GameBehaviour opens when Escape is pressed in play. Continue or Return resumes
 * play, and Restart resets PtokBehaviour and the board and then resumes. The rate button opens a
 * store page, and Escape leaves for the main menu.
 */
using UnityEngine;

public class PauseLayerBehaviour : LayerBehaviour {

	public static GameObject instance;
	public fgSpriteMesh smRestart;
	public fgSpriteMesh smRateGame;
	public fgSpriteMesh smContinue;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		
		smRestart.OnButtonClicked += OnRestartClicked;
		smRateGame.OnButtonClicked += OnRateGameClicked;
		smContinue.OnButtonClicked += OnContinueClicked;
		
		instance.SetActive(false);
	}
	
	/// <summary>
	/// Leaving a paused round sets the mode back to InMenu, hides the HUD and play objects, and
	/// resets the board.
	/// </summary>
	public override void BackPushed() {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InMenu;
		MainMenuLayerBehaviour.instance.SetActive(true);
		HUDLayerBehaviour.instance.SetActive(false);
		TruchloBehaviour.instance.SetActive(false);
		PtokBehaviour.instance.gameObject.SetActive(false);
		PlanszaBehaviour.instance.Restart();
		instance.SetActive(false);
	}
	
	void OnEnable () {
		base.OnEnable();
	}
		
	void Update() {
		base.Update ();
		
		//Key handlers
		if (Input.GetKeyDown(KeyCode.Return)) {
			OnContinueClicked(null);
		}
	}
	
	void OnContinueClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InGame;
		instance.SetActive (false);
	}
	
	/// <summary>
	/// Restart sets the mode to in-game directly, skipping the instructions shown when starting
	/// from the main menu.
	/// </summary>
	void OnRestartClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InGame;
		PtokBehaviour.Restart ();
		PlanszaBehaviour.instance.Restart ();
		HUDLayerBehaviour.instance.SetActive (true);
		instance.SetActive (false);
	}
	
	void OnRateGameClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		Application.OpenURL("http://play.google.com/store/apps/details?id=pl.solsano.FlappingCandyBirdSaga");		
	}
}
