/*
 * Holds the global game mode that the layers switch between. It scrolls the board while the menu
 * shows, turns Escape during play into a pause, and shows ads whenever play is not running.
 */
using UnityEngine;

public class GameBehaviour : MonoBehaviour
{
	public static GameBehaviour instance;
	
    public AudioSource sndSelect;
	public fgSpriteMesh smBack;
	
	private bool adsShowing = true;
	
	public enum GameMode { InMenu, Instructions, InGame, Pause, GameOver };
	public GameMode gameMode = GameMode.InMenu;
	
	void Start ()
	{
		instance = this;
		gameMode = GameMode.InMenu;
		smBack.gameObject.SetActive(false);
	}
	
	void Update() {
		switch (gameMode) {
			case GameMode.InMenu:
				PlanszaBehaviour.instance.Offset -= Time.deltaTime;
				break;
			case GameMode.InGame:
				if (Input.GetKeyDown(KeyCode.Escape)) {
					gameMode = GameMode.Pause;
					PauseLayerBehaviour.instance.SetActive(true);
				}
				break;
		}
		
		// adsShowing starts true, so the first frame in play hides the ads, and each call happens
		// only when the mode crosses into or out of play.
		if (gameMode == GameMode.InGame && this.adsShowing) {
			AdvertisementHandler.HideAds();
			adsShowing = false;
		}
		if (gameMode != GameMode.InGame && !this.adsShowing) {
			AdvertisementHandler.ShowAds();
			adsShowing = true;
		}
	}
}
