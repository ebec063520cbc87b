/*
 * Main menu layer with a three-phase logo intro that replays each time the layer is enabled. First
 * a white overlay fades out, then the logo animation plays and returns to idle, then the saga
 * object shrinks into place while fading in. Return or the start button opens the instructions,
 * and Escape quits the application.
 */
using UnityEngine;

public class MainMenuLayerBehaviour : LayerBehaviour {
	public static GameObject instance;
	public GameObject logoAnim;
	public GameObject sagaObject;
	public GameObject logoWhite;
	public fgSpriteMesh smStartGame;
	public fgSpriteMesh smHighscores;
	
	enum AnimationPhase {
		Phase1,
		Phase2,
		Phase3,
		Finish
	}
	
	private AnimationPhase animPhase;
	private float animFrame;
	
	void Start () {
		instance = this.gameObject;
		
		smStartGame.OnButtonClicked += OnStartGameClicked;
		smHighscores.OnButtonClicked += OnHighscoresClicked;
	}
	
	public override void BackPushed() {
		Application.Quit();
	}
	
	void OnEnable () {
		base.OnEnable();
		
		animPhase = AnimationPhase.Phase1;
		animFrame = 0;
		
		sagaObject.renderer.material.color = new Color(1, 1, 1, 0); 
		logoWhite.renderer.material.color = new Color(1, 1, 1, 1);
		
		logoAnim.GetComponent<Animator>().Play("LogoIdle");
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		
		sagaObject.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.time*2)*30);
		
		// Each phase eases animFrame toward 1 by Lerp with a rate times deltaTime, which never
		// reaches 1 exactly, hence the 0.001 threshold below. At 60 frames per second, Phase1
		// takes about 100 frames and Phase2 and Phase3 about 38 each.
		if (this.animPhase != AnimationPhase.Finish) {
			switch(this.animPhase) {
				case AnimationPhase.Phase1:
					logoWhite.renderer.material.color = new Color(1f, 1f, 1f, 1 - animFrame); 
					animFrame = Mathf.Lerp(animFrame, 1, Time.deltaTime*4);
					break;
				case AnimationPhase.Phase2:
					animFrame = Mathf.Lerp(animFrame, 1, Time.deltaTime*10);
					break;
				case AnimationPhase.Phase3:
					animFrame = Mathf.Lerp(animFrame, 1f, Time.deltaTime*10);
					// Scale runs from 5 at animFrame 0 to 3 at 0.5, and toward 1 at the end.
					sagaObject.transform.localScale = Vector3.one*(1+(1-animFrame)*4);
					sagaObject.renderer.material.color = new Color(1f, 1f, 1f, animFrame);
					break;
			}
			
			if (1-animFrame < 0.001f) {
				switch (animPhase) {
					case AnimationPhase.Phase1:
						logoAnim.GetComponent<Animator>().Play("LogoAnim");
						logoWhite.renderer.material.color = new Color(1, 1, 1, 0);
						break;
					case AnimationPhase.Phase2:
						logoAnim.GetComponent<Animator>().Play("LogoIdle");
						break;
					case AnimationPhase.Phase3:
						// Snaps the eased values to their exact end state before the next phase.
						sagaObject.transform.localScale = Vector3.one;
						sagaObject.renderer.material.color = new Color(1, 1, 1, 1);
						break;
				}
				
				// Advances in enum order and ends at Finish, which stops the intro.
				animPhase = animPhase + 1;
				animFrame = 0;
			}
		}
		
		
		//Key handlers
		if (Input.GetKeyDown(KeyCode.Return)) {
			OnStartGameClicked(null);
		}
	}
	
	void OnStartGameClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.Instructions;
		PlanszaBehaviour.instance.Restart();
		PtokBehaviour.Restart();
		
		
		this.gameObject.SetActive(false);
		InstructionLayerBehaviour.instance.gameObject.SetActive(true);
		HUDLayerBehaviour.instance.SetActive(true);
	}
	
	void OnHighscoresClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		HighscoresLayerBehaviour.instance.SetActive(true);
		instance.SetActive(false);
	}
}
