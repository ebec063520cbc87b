using UnityEngine;

/// <summary>
/// Example on how to control animations through a fgSpriteMesh button
/// </summary>
public class fgSpriteExample : MonoBehaviour {

	#region Interface
	/// <summary>
	/// Reference to sprite mesh button
	/// </summary>
	public fgSpriteMesh mySpriteMeshButton;

	/// <summary>
	/// Reference to animated sprite mesh
	/// </summary>
	public fgSpriteMesh myAnimatedSpriteMesh;

	/// <summary>
	/// Reference to AudioClip to play on button pressed
	/// </summary>
	public AudioClip clickSound;
	#endregion

	#region Private Methods
	/// <summary>
	/// Listen to Button event
	/// </summary>
	private void OnEnable() {
		mySpriteMeshButton.OnButtonClicked += OnMyButton;
	}

	/// <summary>
	/// Unsubscribe from Button event
	/// </summary>
	private void OnDisable() {
		mySpriteMeshButton.OnButtonClicked -= OnMyButton;
	}

	/// <summary>
	/// Fired when button is pressed
	/// </summary>
	/// <param name="sender">The GameObject the button belongs to</param>
	private void OnMyButton(GameObject sender) {

		if (myAnimatedSpriteMesh.SpriteAnimation.IsPlaying) {
			myAnimatedSpriteMesh.SpriteAnimation.Stop();
			mySpriteMeshButton.SpriteTextMesh.Text = "Play!";
		} else {
			myAnimatedSpriteMesh.SpriteAnimation.Play();
			mySpriteMeshButton.SpriteTextMesh.Text = "Stop!";
		}
	}
	#endregion
}
