/*
 * Splash screen that fades an optional object in, waits for a timeout or a click, fades it out and
 * loads the next scene. animState goes 0 fade in, 1 wait, 2 fade out, then 3, which idles while
 * the asynchronous load runs. Without an animated object it starts at the wait and loads
 * synchronously.
 */
using UnityEngine;

public class SplashBehaviour : MonoBehaviour {

	public int nextScene;
	public GameObject animatedObject;
	public GameObject finalObject;
	public float timeOut = 5;
	public float animStep = 0.05f;
	
	int animState;
	float animFrame;
	
	// Use this for initialization
	void Start () {
		animState = animatedObject?0:1;
		finalObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
		switch(animState) {
		case 0:
			// animStep applies per frame, not per second: at 0.05 a fade takes 20 frames.
			animFrame+=animStep;
			if (animFrame>=1) {
				animFrame = 1;
				animState = 1;
			}
			break;
		case 1:
			// timeSinceLevelLoad counts from scene load, so the fade-in time is part of the
			// timeout.
			if (Time.timeSinceLevelLoad>timeOut || Input.GetMouseButtonDown(0)) {
				if (animatedObject) animState = 2; else Application.LoadLevel(nextScene);
			}
			break;
		case 2:
			animFrame-=animStep;
			if (animFrame<=0) {
				finalObject.SetActive(true);
				Application.LoadLevelAsync(nextScene);
				animState = 3;
			}
			break;
		}
				
		if (animatedObject) {
			// At animFrame 0 the object is half size, tilted 60 degrees and transparent; at 1 it
			// is full size, upright and opaque.
			float s = Mathf.SmoothStep(0.5f,1,animFrame);
			float d = Mathf.SmoothStep(60,0,animFrame);
			animatedObject.transform.localScale = new Vector3(s,s,s);
			animatedObject.transform.rotation = Quaternion.Euler(d,0,0);
			animatedObject.renderer.material.color = new Color(1,1,1,animFrame);
		}
	}
}
