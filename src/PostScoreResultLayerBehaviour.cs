/*
 * Shows the posted high-score tables and offers restart, back-to-menu and a rating link. The rows
 * that the posting layer stored in scorePositions flash a new random colour every frame. Back
 * returns to the main menu and rewinds the board; Restart begins a new run at once.
 */
using UnityEngine;

public class PostScoreResultLayerBehaviour : LayerBehaviour {
		
	public static GameObject instance;

	public fgSpriteMesh smRestart, smRateGame;
	public Transform[] scoreBases;
	/// <summary>
	/// Filled by the posting layer with the row matching the player's rank in each table; slots
	/// left null are skipped in Update.
	/// </summary>
	public Transform[] scorePositions;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		smRestart.OnButtonClicked += OnRestartClicked;
		smRateGame.OnButtonClicked += OnRateGameClicked;
		instance.SetActive(false);
	}
	
	public override void BackPushed() {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InMenu;
		MainMenuLayerBehaviour.instance.SetActive(true);
		HUDLayerBehaviour.instance.SetActive(false);
		TruchloBehaviour.instance.SetActive(false);
		PlanszaBehaviour.instance.Restart();
		instance.SetActive(false);
	}
	
	void OnEnable() {
		base.OnEnable();
	}
	
	void Update() {
		base.Update();

		Color c = new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f));
		foreach (Transform _trans in scorePositions) {
			if (_trans == null) continue;
			_trans.renderer.material.color = c;
			// The first child holds the score text, so both the name and score columns share the
			// colour.
			_trans.GetChild(0).renderer.material.color = c;
		}
	}
	
	void OnRestartClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InGame;
		PtokBehaviour.Restart();
		PlanszaBehaviour.instance.Restart();
		HUDLayerBehaviour.instance.SetActive(true);
		instance.SetActive(false);
	}
	
	void OnPostScoreClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		PostScoreLayerBehaviour.instance.SetActive(true);
		instance.SetActive(false);
	}
	
	void OnRateGameClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		Application.OpenURL("http://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
	}
}
