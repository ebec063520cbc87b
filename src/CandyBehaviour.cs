/*
 * Sways the object back and forth by up to 30 degrees, one full swing about every 3.14 seconds.
 */
using UnityEngine;

public class CandyBehaviour : MonoBehaviour
{
	private Transform t;
	private void Start() {
		t = transform;
	}
	
	private void OnDisable() {
    }
	
	private void Update() {
		t.localRotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.time*2)*30);
	}
}
