/*
 * Controls the player character during a run. Each in-game frame it reads touches and the Z and X
 * keys. Flapping turns the character up; otherwise it eases toward pointing down. The character
 * moves only vertically, and the horizontal part of its motion scrolls the board instead. A dash
 * doubles speed, then eases back, and breaks Destructable objects. An Obstacle, or a Destructable
 * hit without a dash, calls Die, which hands over to the game-over layer. Candy adds points, which
 * raise gameSpeed.
 */
using UnityEngine;

public class PtokBehaviour : MonoBehaviour {
	
	public static PtokBehaviour instance;
	
	public AudioSource sndFlapping;
	public AudioSource sndCollect;
	public AudioSource sndSplash;
	public AudioSource sndWoosh;
	
	public GameObject truchloObj;
	public GameObject dogeObj;
	
	Transform t;
	public Camera GUICamera;
	public fgSpriteMesh smDashButton;
	
	bool dashing;
	bool flying;
	float rotZ;
	
	float speed = 1;
	float speedTo = 1;
	/// <summary>
	/// Scales all motion; recomputed every frame from the score.
	/// </summary>
	float gameSpeed = 1.2f;
	
	// Use this for initialization
	void Start () {
		instance = this;
		t = transform;
		dashing = false;
		smDashButton.OnButtonClicked+=DoDash;
		dogeObj.SetActive(false);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Static so layers can start a run without a reference. It reactivates the object, since Start
	/// and Die leave it inactive, and clears dash, flight, angle, speed and points.
	/// </summary>
	public static void Restart() {
		GameObject ptokInst = instance.gameObject;
		ptokInst.SetActive(true);
		ptokInst.transform.position = new Vector3(0,0.5f,0);
		ptokInst.transform.rotation = Quaternion.identity;
		ptokInst.GetComponent<Animator>().Play("PtokAnim");
		TruchloBehaviour.instance.SetActive(false);
		instance.dogeObj.SetActive(false);
		instance.flying = instance.dashing = false;
		instance.rotZ = 0;
		instance.speed = instance.speedTo = 1;
		PointsBehaviour.instance.Points = 0;
	}
	
	void Die() {
		sndSplash.Play();
		Handheld.Vibrate();
		truchloObj.SetActive(true);
		truchloObj.transform.position = t.position;
		truchloObj.transform.rotation = t.rotation;
		truchloObj.transform.localScale = t.localScale;
		GameBehaviour.instance.gameMode = GameBehaviour.GameMode.GameOver;
		HUDLayerBehaviour.instance.SetActive(false);
		GameOverLayerBehaviour.instance.SetActive(true);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The optional parameter lets this serve both as the dash button's click handler and as a
	/// direct call; a dash already running is ignored.
	/// </summary>
	public void DoDash(GameObject obj = null) {
		if (dashing) return;
		dashing = true;
		speedTo = 2;
		// Snaps the angle to the nearest multiple of 180 so the dash is level: rotZ 100 rounds to
		// 180 and rotZ 80 to 0.
		rotZ = Mathf.RoundToInt(rotZ/180)*180;
		GetComponent<Animator>().SetBool("Flapping",false);
		sndWoosh.Play();
		Handheld.Vibrate();	
	}
	
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.tag=="Candy") {
			GameObject stars = StarsBehaviour.Instantiate();
			stars.transform.parent = PlanszaBehaviour.instance.planszaObj;
			stars.transform.position = collider.gameObject.transform.position;
			collider.gameObject.SetActive(false);
			PointsBehaviour.instance.Points += 1;
			sndCollect.Play();
		}
	}
	
	void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.tag=="Obstacle") {
        	Die();
        }
		if (collision.gameObject.tag=="Destructable") {
			if (dashing) {
				GameObject bricks = BrickParticlesBehaviour.Instantiate();
				bricks.transform.parent = PlanszaBehaviour.instance.planszaObj;
				bricks.transform.position = collision.gameObject.transform.position;
				collision.gameObject.SetActive(false);
			} else {
				Die();
			}
		}
    }
	
	void handleTouch(Vector3 position, TouchPhase phase) {
		RaycastHit hit;
		Physics.Raycast(GUICamera.ScreenPointToRay(position),out hit);

		// A ray that hits nothing leaves hit.collider null, which counts as flying. A touch on the
		// dash button dashes only in its Began phase; in later phases it also counts as flying.
		if (hit.collider == smDashButton.collider && phase == TouchPhase.Began) {
			DoDash();
		} else {
			flying = true;
		}
		
	}
	
	void Update() {
		
		if (GameBehaviour.instance.gameMode!=GameBehaviour.GameMode.InGame) return;
		
	
		// Cleared each frame so flying holds only while a touch is down.
		flying = false;
		for(int i=0; i<Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			handleTouch(touch.position,touch.phase);
		}
					
		
		if (Input.GetKeyDown(KeyCode.X)) {
			DoDash();
		}
		
		// Adds 0.004 per point within 1.2 to 1.6: 50 points give 1.4, and 100 or more give 1.6.
		gameSpeed = Mathf.Clamp(1.2f + PointsBehaviour.instance.Points/100f*0.4f,1.2f,1.6f);
		
		if (!dashing) {
			if (Input.GetKey(KeyCode.Z) || flying) {
				rotZ+=140*Time.deltaTime;
				if (!sndFlapping.isPlaying) sndFlapping.Play();
				sndFlapping.volume+=Time.deltaTime;
				GetComponent<Animator>().SetBool("Flapping",true);
			} else {
				GetComponent<Animator>().SetBool("Flapping",false);
				// Without flapping the angle eases toward -90 degrees at a rate scaled by frame
				// time.
				rotZ=Mathf.LerpAngle(rotZ,-90,1.6f*Time.deltaTime);
				sndFlapping.volume-=Time.deltaTime;
			}
		}
	
		GetComponent<Animator>().SetBool("Dashing",dashing);
		
		speed = Mathf.Lerp(speed,speedTo,10*Time.deltaTime*gameSpeed);
		// Once speed is within 0.01 of its target it snaps to it. Reaching 2 sets the target back
		// to 1, and reaching 1 ends the dash, so a dash has a speed-up phase and a slow-down
		// phase.
		if (Mathf.Abs(speed-speedTo)<.01f) {
			speed = speedTo;
			if (speedTo==1) {
				dashing = false;
			}
			else {
				speedTo = 1;
			}
		}
				
		transform.rotation = Quaternion.Euler(0,0,rotZ);
		// Motion follows the facing direction. Only its y part moves the character; its x part is
		// subtracted from the board offset, so the world scrolls instead.
		Vector3 fly = transform.right*Time.deltaTime*5*speed*gameSpeed;
		transform.position += new Vector3(0,fly.y,0);
		PlanszaBehaviour.instance.Offset-=fly.x;
				
		// Offset grows only when the character travels left, facing near 180 degrees. Past 50 the
		// dogeObj is dropped once from y 7, moving down at 1 unit per second.
		if (PlanszaBehaviour.instance.Offset>50 && !dogeObj.activeSelf) {
			print("release the kraken");
			dogeObj.SetActive(true);
			dogeObj.rigidbody.velocity = new Vector2(0,-1);
			dogeObj.transform.position = new Vector2(0,7);
		}
		
		// Caps the height at 5.
		if (transform.position.y>5) {
			transform.position = new Vector2(transform.position.x,5);
		}
		
	}
}
