/*
 * Shows an online leaderboard. Enabling the layer starts at the daily list, and each Next click
 * moves to the next period, wrapping from all-time back to daily. Every fetch clears the old rows,
 * shows a downloading header, stops an earlier fetch and starts a coroutine that requests that
 * period's list. Each "name|score" line of the response then becomes a numbered row under the header.
 */
using UnityEngine;
using System.Collections;

public class HighscoresLayerBehaviour : LayerBehaviour {

	public static GameObject instance;
	public fgSpriteMesh smNext;
	public fgSpriteTextMesh stmHeader;
	public GameObject highScoreEntryPrefab;
	const string getHighscoreURL = "http://solsano.pl/FlappingCandyBirdSaga/scores/get/";
	
	private enum HighscoreMode {
		Daily,
		Weekly,
		Monthly,
		Alltime
	};
	
	HighscoreMode highscoreMode;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		smNext.OnButtonClicked += OnNextClicked;
		
		instance.SetActive(false);
	}
	
	public override void BackPushed() {
		GameBehaviour.instance.sndSelect.Play();
		MainMenuLayerBehaviour.instance.SetActive(true);
		instance.SetActive(false);
	}
	
	void OnEnable () {
		highscoreMode = HighscoreMode.Daily;
		
		GetHighscores();
		
		base.OnEnable ();
	}
		
	void Update() {
		base.Update ();
	}
	
	void OnNextClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		if (highscoreMode == HighscoreMode.Alltime) {
			highscoreMode = HighscoreMode.Daily;
		} else {
			// Relies on the enum order Daily, Weekly, Monthly, Alltime; Alltime is handled above,
			// so the step never runs past the end.
			highscoreMode = highscoreMode + 1;
		}
		GetHighscores();
	}
	
	void GetHighscores() {
		stmHeader.Text = "DOWNLOADING SCORES...";
				
		//Destroy children
		Transform scoreBase = stmHeader.transform;
		while(scoreBase.childCount > 0) {
			// DestroyImmediate removes the child at once so childCount drops; a deferred Destroy
			// would leave the count unchanged and keep this loop spinning.
			DestroyImmediate(scoreBase.GetChild(0).gameObject);
		}
		StopAllCoroutines();
		StartCoroutine(GetHighscores2());
	}
	
	IEnumerator GetHighscores2() {
		string url = getHighscoreURL;
		switch (highscoreMode) {
			case HighscoreMode.Daily:
				url += "today";
				break;
			case HighscoreMode.Weekly:
				url += "week";
				break;
			case HighscoreMode.Monthly:
				url += "month";
				break;
			case HighscoreMode.Alltime:
				url += "alltime";
				break;
		}
		WWW w = new WWW(url);
		
		yield return w;
		
		if (w.error != null) {
			print(w.error);
			stmHeader.Text = "Connection error!";
		} else {
			switch (highscoreMode) {
				case HighscoreMode.Daily:
					stmHeader.Text = "DAILY SCORES:";
					break;
				case HighscoreMode.Weekly:
					stmHeader.Text = "WEEKLY SCORES:";
					break;
				case HighscoreMode.Monthly:
					stmHeader.Text = "MONTHLY SCORES:";
					break;
				case HighscoreMode.Alltime:
					stmHeader.Text = "ALLTIME SCORES:";
					break;
			}
			
			string[] scores = w.text.Split('\n');
			int np = 1;
			
			Transform scoreBase = stmHeader.transform;
			float ypos = -0.75f;
			
			foreach(string score in scores) {
				string[] line = score.Split('|');
				
				// Stops at the first line that does not have exactly two fields, such as an empty
				// trailing line, so nothing after it is shown.
				if (line.Length != 2) {
					break;
				}
				
				GameObject obj = (GameObject) Instantiate(highScoreEntryPrefab);
				obj.transform.parent = scoreBase;
				obj.transform.localPosition = new Vector3(-2.5f, ypos, 0);
				
				fgSpriteTextMesh sm;
				
				sm = obj.GetComponent<fgSpriteTextMesh>();
				sm.Text = np + ". " + line[0];
				sm.SpriteCamera = stmHeader.SpriteCamera;
				
				sm = obj.transform.GetChild(0).GetComponent<fgSpriteTextMesh>();
				sm.Text = line[1];
				sm.SpriteCamera = stmHeader.SpriteCamera;
				
				
				np++;
				// Rows sit 0.4 apart below the header: the first at -0.75, the second at -1.15,
				// the third at -1.55.
				ypos = ypos - (0.4f);
			}
		}
	}
}
