/*
 * Game-over layer. On enable it shows the round's points and the saved best, and stores the points
 * as the new best when they are higher. Its buttons restart play, open the score-posting layer, or
 * open a store page in the browser. Return restarts, and Escape goes back to the main menu.
 */
using UnityEngine;

public class GameOverLayerBehaviour : LayerBehaviour {

	public static GameObject instance;
	public fgSpriteTextMesh stmScore;
	public fgSpriteTextMesh stmHighScore;
	public fgSpriteMesh smRestart;
	public fgSpriteMesh smPostScore;
	public fgSpriteMesh smRateGame;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		
		smRestart.OnButtonClicked += OnRestartClicked;
		smPostScore.OnButtonClicked += OnPostScoreClicked;
		smRateGame.OnButtonClicked += OnRateGameClicked;
		
		instance.SetActive(false);
	}
	
	/// <summary>
	/// Returns to the menu by hiding the play objects and resetting the board before this layer
	/// deactivates.
	/// </summary>
	public override void BackPushed() {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InMenu;
		MainMenuLayerBehaviour.instance.SetActive(true);
		HUDLayerBehaviour.instance.SetActive(false);
		TruchloBehaviour.instance.SetActive(false);
		PtokBehaviour.instance.dogeObj.SetActive(false);
		PlanszaBehaviour.instance.Restart();
		instance.SetActive(false);
	}
	
	void OnEnable () {
		base.OnEnable();
		stmScore.Text = "YOUR SCORE: " + PointsBehaviour.instance.Points;
		
		// GetInt gives 0 when no best is saved. For example, a saved 12 with 15 points saves and
		// shows 15, while 9 points leaves 12.
		int highscore = PlayerPrefs.GetInt("Highscore");
		if (highscore < PointsBehaviour.instance.Points) {
			highscore = PointsBehaviour.instance.Points;
			PlayerPrefs.SetInt("Highscore", highscore);
		}
		
		stmHighScore.Text = "HIGHSCORE: " + highscore;	
	}
		
	void Update() {
		base.Update ();
		
		//Key handlers
		if (Input.GetKeyDown(KeyCode.Return)) {
			OnRestartClicked(null);
		}
	}
	
	void OnRestartClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.InGame;
		PtokBehaviour.Restart ();
		PlanszaBehaviour.instance.Restart ();
		HUDLayerBehaviour.instance.SetActive (true);
		instance.SetActive (false);
	}
	
	void OnPostScoreClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		// Posting is offered only for a positive score; otherwise the click just plays the sound.
		if (PointsBehaviour.instance.Points > 0) {
			PostScoreLayerBehaviour.instance.SetActive(true);
			instance.SetActive(false);
		}
	}
	
	void OnRateGameClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		Application.OpenURL("http://play.google.com/store/apps/details?id=pl.solsano.FlappingCandyBirdSaga");		
	}
}
