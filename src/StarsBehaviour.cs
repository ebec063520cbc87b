/*
 * Short-lived burst of stars, recycled through a static pool. Instantiate dequeues a pooled object
 * or loads the prefab from Resources. Each enable restarts the one-second animation. When it ends,
 * the object deactivates itself, and OnDisable returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarsBehaviour : MonoBehaviour {
	
	static Vector3[] vAccs = null;
	public static Queue<GameObject> pool = new Queue<GameObject>();
	
	public static GameObject Instantiate() {
		if (pool.Count>0) {
			GameObject gameObj = pool.Dequeue();
			// A destroyed pooled object tests false; then a new one is loaded rather than trying
			// the next queued entry.
			if (gameObj) {
				gameObj.SetActive(true);
				return gameObj;
			}
		}
		return (GameObject)GameObject.Instantiate(Resources.Load("StarsPrefab"));
	}
	
	void OnDisable() {
		pool.Enqueue(gameObject);
	}
	
	public Transform[] starChilds;
	
	const float TTL = 1;
	float startTime;
	
	// Use this for initialization
	void Start () {
		// The directions are static and built once from the first instance's star count, evenly
		// spaced on a unit circle: with 8 stars they are 45 degrees apart.
		if (vAccs==null) {
			vAccs = new Vector3[starChilds.Length];
			float angle = 2 * Mathf.PI / starChilds.Length;
			for (int i=0; i<starChilds.Length; i++) {
				vAccs[i] = new Vector3( Mathf.Cos(angle*i), Mathf.Sin(angle*i));
			}
		}
	}
	
	void OnEnable() {
		startTime = Time.time;
		foreach (Transform t in starChilds) {
			t.localPosition = Vector3.zero;
		}
	}
	
	// Update is called once per frame
	void Update () {
		int n=0;
		foreach (Transform t in starChilds) {
			t.localPosition += vAccs[n++]*Time.deltaTime*2;
			t.Rotate(0,0,Time.deltaTime*500);
			// Over the one-second life each star moves outward 2 units, grows from scale 0.5 to
			// 2.5 and fades from opaque to transparent.
			t.localScale = Vector3.one * (0.5f+(Time.time-startTime)*2);
			t.renderer.material.SetColor("_Color",new Color(1,1,1,1-(Time.time-startTime)/TTL));
		}
		
		if (Time.time>startTime+TTL) {
			gameObject.SetActive(false);
		}
	}
}
