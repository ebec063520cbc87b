using UnityEngine;
using System.Collections;

/// <summary>
/// Plays sounds and music through audio sources on an object of its own, created on first use
/// </summary>
public class fgAudio : MonoBehaviour {

	#region Private Properties
	private static fgAudio _instance;

	/// <summary>
	/// Source for single sounds
	/// </summary>
	private AudioSource _sound;

	/// <summary>
	/// Source for music
	/// </summary>
	private AudioSource _music;
	#endregion

	#region Interface
	/// <summary>
	/// Play a single AudioClip
	/// </summary>
	public static void Play(AudioClip pClip) {
		Instance._sound.clip = pClip;
		Instance._sound.Play();
	}

	/// <summary>
	/// Play one AudioClip picked at random from a list
	/// </summary>
	public static void Play(AudioClip[] pClips) {
		Play(pClips[Random.Range(0, pClips.Length)]);
	}

	/// <summary>
	/// Play looping music
	/// </summary>
	public static void PlayMusic(AudioClip pMusic) {
		Instance._music.clip = pMusic;
		Instance._music.loop = true;
		Instance._music.volume = 1;
		Instance._music.Play();
	}

	public static bool IsMusicPlaying() {
		return Instance._music.isPlaying;
	}

	/// <summary>
	/// Fade the music out and stop it
	/// </summary>
	/// <param name="pFadeTime">Seconds the fade takes</param>
	public static void StopMusic(float pFadeTime) {
		Instance.StartCoroutine(Instance.FadeOut(pFadeTime));
	}
	#endregion

	#region Private Methods
	private static fgAudio Instance {
		get {
			if (!_instance) {
				GameObject obj = new GameObject("fgAudio");
				_instance = obj.AddComponent<fgAudio>();
				_instance._sound = obj.AddComponent<AudioSource>();
				_instance._music = obj.AddComponent<AudioSource>();
			}
			return _instance;
		}
	}

	private IEnumerator FadeOut(float pFadeTime) {
		float step = _music.volume / pFadeTime;
		while (_music.volume > 0) {
			_music.volume -= step * Time.deltaTime;
			yield return null;
		}
		_music.Stop();
	}
	#endregion
}
