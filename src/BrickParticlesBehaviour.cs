/*
 * Plays a short brick-burst effect. On enable it scatters the child pieces at random inside a unit
 * square and plays its sound, then fades them over TTL seconds and deactivates itself.
 * Deactivation returns the object to a static pool, which Instantiate draws from before it loads a
 * new prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BrickParticlesBehaviour : MonoBehaviour {
	
	const float TTL = 1.0f;
	public Transform[] brickChilds;
	
	private float startTime;
	
	public static Queue<GameObject> pool = new Queue<GameObject> ();
	
	public static GameObject Instantiate() {	
		if (pool.Count > 0) {
			GameObject go = pool.Dequeue ();
			// A pooled object that has since been destroyed tests false here, and a fresh copy is
			// loaded instead.
			if (go) {	
				go.SetActive(true);
				return go;
			}
		}
		
		return (GameObject) Instantiate (Resources.Load ("BrickParticlesPrefab"));
	}
	
	void OnDisable(){
		//Enqueue to the back pool
		pool.Enqueue (this.gameObject);
	}
	
	void OnEnable() {
		//Init the object
		startTime = Time.time;
		
		foreach(Transform child in brickChilds) {
			child.localPosition = new Vector3(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
		}
		
		audio.Play ();
	}
	
	// Update is called once per frame
	void Update () {
		foreach(Transform child in brickChilds) {
			// Alpha falls linearly; for example, 0.5 s after enabling it is 0.5.
			child.renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f - (Time.time - startTime) / TTL));
		}
		//Wait
		if (Time.time > startTime + TTL) {
			this.gameObject.SetActive(false);
		}
	}
}
