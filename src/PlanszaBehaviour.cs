/*
 * Scrolls the game board and fills it with obstacles. The Offset setter moves this object along x
 * and shifts six background textures at different rates for parallax. Instantiate places a
 * randomly chosen obstacle prefab at the running x position held in length, then advances length
 * by that obstacle's width. It reuses instances from one queue per prefab when one is available.
 * Start must build those queues before Restart refills the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlanszaBehaviour : MonoBehaviour {
	
	public static PlanszaBehaviour instance;
	
	public GameObject[] obstaclePrefabs;
	[HideInInspector]
	public Queue<GameObject>[] obstaclePools;

	public Transform planszaObj;
	public Renderer qChmurki;
	public Renderer qChmurki2;
	public Renderer qKrzaki;
	public Renderer qBlok1, qBlok2;
	public Renderer qGround;
	
	/// <summary>
	/// Each layer's texture offset is the negated board position divided by its own factor, so
	/// larger divisors scroll slower: at Offset -40 the first cloud layer shifts 0.5 and the ground
	/// 80.
	/// </summary>
	public float Offset {
		get {return planszaObj.position.x;}
		set {
			planszaObj.position = new Vector3(value,0,0);
			qChmurki.material.SetTextureOffset("_MainTex",-planszaObj.position/80);
			qChmurki2.material.SetTextureOffset("_MainTex",-planszaObj.position/100);
			qBlok1.material.SetTextureOffset("_MainTex",-planszaObj.position/75);
			qBlok2.material.SetTextureOffset("_MainTex",-planszaObj.position/50);
			qKrzaki.material.SetTextureOffset("_MainTex",-planszaObj.position/25);
			qGround.material.SetTextureOffset("_MainTex",-planszaObj.position*2);
		}
	}
	
	public float length = 10;
	
	// Use this for initialization
	void Start () {
		instance = this;
		// Replaces any assigned planszaObj with this object's transform, so Offset moves this
		// object.
		planszaObj = transform;
		obstaclePools = new Queue<GameObject>[obstaclePrefabs.Length];
		for (int i=0; i<obstaclePrefabs.Length; i++) {
			obstaclePools[i] = new Queue<GameObject>();
		}
		Restart();
	}
	
	public void Instantiate() {
		int idx = Random.Range(0,obstaclePrefabs.Length);
		GameObject objInst = null;
		if (obstaclePools[idx].Count>0) {
			objInst = obstaclePools[idx].Dequeue();
		}
		// The "!objInst" test uses Unity's object truth check, so a queued object that was
		// destroyed also falls back to a fresh instance. The one-argument Instantiate call
		// resolves to the inherited Object.Instantiate, not to this method.
		if (!objInst) {
			objInst = (GameObject)Instantiate(obstaclePrefabs[idx]);
		}
		objInst.SetActive(true);
		Transform t = objInst.transform;
		ObstacleBehaviour ob = objInst.GetComponent<ObstacleBehaviour>();
		ob.birthPool = obstaclePools[idx];
		t.parent = transform;

		t.localPosition = new Vector3(length,Random.Range(ob.minY,ob.maxY),0);
		
		length += ob.width;
	}
	
	public void Restart() {
		Offset = 0;
		length = 10;
		for (int i=0; i<transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(false);
		for (int i=0; i<12; i++) Instantiate();
	}
	
}
