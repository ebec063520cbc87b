using UnityEngine;

public class RuraBehaviour : ObstacleBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
