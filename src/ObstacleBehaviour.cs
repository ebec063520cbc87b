/*
 * Recycles an obstacle. Each time it is enabled, its children are reactivated and it gets a random
 * height between minY and maxY. Once it has scrolled far enough left, it calls PlanszaBehaviour's
 * Instantiate and disables itself, which queues it in birthPool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleBehaviour : MonoBehaviour {
	
	public Queue<GameObject> birthPool;
	public float width;
	
	public float minY;
	public float maxY;
	
	void OnEnable() {
		//Re-init the obstacle
		Transform root = transform;
		for(int i = 0; i < root.childCount; i++) {
			root.GetChild(i).gameObject.SetActive(true);
		}
		
		root.position = new Vector3(root.position.x, Random.Range(minY, maxY), 0);
	}
	
	void OnDisable() {
		// Revive the obstacle by adding it to the birth pool
		if (birthPool != null) {
			birthPool.Enqueue (this.gameObject);
		}
	}
	
	void Update() {
		// Send it to birth pool if it gets outside of the screen
		if (transform.position.x <= -11f - width) {
			PlanszaBehaviour.instance.Instantiate ();
			this.gameObject.SetActive(false);
		}
	}
}
