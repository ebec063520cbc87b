/*
 * Name-entry layer with an on-screen keyboard. Every sprite under the keyboard object appends a
 * character, up to 20 characters. Caps switches the case of all key labels, and Backspace drops
 * the last character. The name is loaded from and saved to player prefs under "DefaultName". OK
 * saves it and activates the posting layer, which reads UserName from here.
 */
using UnityEngine;

public class PostScoreLayerBehaviour : LayerBehaviour {
	
	const int LIMITCHARS = 20;
	
	public static GameObject instance;
	
	public GameObject keyboardObj;
	public fgSpriteTextMesh stmYourName;
	public fgSpriteMesh smCaps, smBackspace, smOk;

	string _UserName;
	
	/// <summary>
	/// The setter also refreshes the label, with a trailing underscore as cursor.
	/// </summary>
	public string UserName {
		get { return _UserName; }
		set {
			stmYourName.Text = "YOUR NAME: "+value+"_";
			_UserName = value;
		}
	}
	
	bool upperCase = true;
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		foreach (fgSpriteMesh sm in keyboardObj.GetComponentsInChildren<fgSpriteMesh>()) {
			sm.OnButtonClicked += OnKeyClicked;
		}
		
		smCaps.OnButtonClicked += OnCapsLockClicked;
		smBackspace.OnButtonClicked += OnBackSpaceClicked;
		smOk.OnButtonClicked += OnOKClicked;
		
		_UserName = string.Empty;
		
		instance.SetActive(false);
	}
	
	public void OnKeyClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		if (_UserName.Length>=LIMITCHARS) return;
		// Appends the second character of the key's label text, so it follows whatever case Caps
		// last applied.
		UserName += o.GetComponentInChildren<fgSpriteTextMesh>().Text[1];
	}
	
	public void OnBackSpaceClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		if (UserName.Length>0) UserName = UserName.Substring(0,UserName.Length-1);
	}
	
	public void OnCapsLockClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		upperCase = !upperCase;
		foreach (fgSpriteTextMesh stm in keyboardObj.GetComponentsInChildren<fgSpriteTextMesh>()) {
			if (upperCase) stm.Text = stm.Text.ToUpper();
			else stm.Text = stm.Text.ToLower();
		}
	}
	
	public void OnOKClicked(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		PlayerPrefs.SetString("DefaultName", UserName);
		PostScore2LayerBehaviour.instance.SetActive(true);		
		instance.SetActive(false);
	}
	
	public override void BackPushed() {
		GameBehaviour.instance.sndSelect.Play();
		instance.SetActive(false);
		GameOverLayerBehaviour.instance.SetActive(true);
	}
		
	public void OnEnable() {
		base.OnEnable();
		// GetString returns an empty string when no name has been saved.
		UserName = PlayerPrefs.GetString("DefaultName");
	}
	
	public void Update() {
		base.Update();
	}
}
