/*
 * Base for menu layers. Enabling one makes it the current layer and moves it up to y 10, and each
 * frame eases it back toward 0 so it slides in. Escape calls the overridable BackPushed.
 */
using UnityEngine;

public class LayerBehaviour : MonoBehaviour {
	
    public static LayerBehaviour currentLayer;
    /// <summary>
    /// Subclasses that declare their own OnEnable or Update call these through base to keep this
    /// behaviour.
    /// </summary>
    public void OnEnable() {
        currentLayer = this;
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, 10f, this.transform.localPosition.z);
    }
	
	public virtual void BackPushed() {
	}

	// Update is called once per frame
	public void Update () {
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, Mathf.Lerp(this.transform.localPosition.y, 0, 10f*Time.deltaTime), this.transform.localPosition.z);
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			BackPushed();
		}
	}

    public void switchToLayer(LayerBehaviour nextLayer)
    {
        if (currentLayer)
            currentLayer.gameObject.SetActive(false);

        currentLayer = nextLayer;

        if (currentLayer)
            currentLayer.gameObject.SetActive(true);
    }
}
