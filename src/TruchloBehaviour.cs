/*
 * Keeps a single object whose children return to their recorded local positions, with no rotation,
 * each time it is enabled, so every appearance starts from the same layout.
 */
using UnityEngine;

public class TruchloBehaviour : MonoBehaviour {

	public static GameObject instance;

	Vector3[] originalPosition;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		originalPosition = new Vector3[transform.childCount];
		for (int i=0; i<transform.childCount; i++) {
			originalPosition[i] = transform.GetChild(i).transform.localPosition;
		}
		instance.SetActive(false);
	}
	
	void OnEnable() {
		// OnEnable can run before Start has recorded the positions, so it does nothing until the
		// array exists.
		if (originalPosition!=null) {
			for (int i=0; i<transform.childCount; i++) {
				Transform child = transform.GetChild(i).transform;
				if (child) {
					child.localPosition = originalPosition[i];
					child.localRotation = Quaternion.identity;
				}
			}
		}
	}
}
