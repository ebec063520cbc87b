using UnityEngine;

/// <summary>
/// Example on how to play audio
/// </summary>
public class fgAudioExample : MonoBehaviour {

	#region Interface
	/// <summary>
	/// Reference to a single AudioClip
	/// </summary>
	public AudioClip singleAudioClip;

	/// <summary>
	/// Reference to a list of AudioClips
	/// </summary>
	public AudioClip[] multipleAudioClips;

	/// <summary>
	/// Reference to music
	/// </summary>
	public AudioClip music;
	#endregion

	#region Private Methods
	/// <summary>
	/// Display some buttons
	/// </summary>
	private void OnGUI() {
		GUILayout.BeginArea(new Rect(Screen.width / 2 - (Screen.width / 4), Screen.height / 2 - (Screen.height / 3), (Screen.width / 4) * 2, (Screen.height / 3) * 2));
		if (GUILayout.Button("Play single AudioClip", GUILayout.Height(48))) {
			fgAudio.Play(singleAudioClip);
		}
		if (GUILayout.Button("Play random AudioClip from list", GUILayout.Height(48))) {
			fgAudio.Play(multipleAudioClips);
		}


		if (!fgAudio.IsMusicPlaying()) {
			if (GUILayout.Button("Play Music", GUILayout.Height(48))) {
				fgAudio.PlayMusic(music);
			}
		} else {
			if (GUILayout.Button("Stop Music", GUILayout.Height(48))) {
				fgAudio.StopMusic(0.5f);
			}
		}

		GUILayout.EndArea();
	}
	#endregion
}
