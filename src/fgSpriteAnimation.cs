using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Sprite Animation
/// </summary>
[AddComponentMenu("ElbeNix/2D/Sprite Animation")]
[RequireComponent(typeof(fgSpriteMesh))]
public class fgSpriteAnimation : MonoBehaviour {

	/// <summary>
	/// A single animation object containing the animation parameters
	/// </summary>
	[Serializable]
	public class AnimationObject {
		#region Public Enums
		public enum Type {
			Once, //Once
			Loop, //Continuously
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The type of the animation
		/// </summary>
		public Type type;

		/// <summary>
		/// A string id
		/// </summary>
		public string id = "New Animation";

		/// <summary>
		/// The frame rate in frames/second
		/// </summary>
		public int frameRate = 12;

		/// <summary>
		/// The frames to play, referring to individual sprite numbers
		/// </summary>
		public List<int> frames = new List<int>();
		#endregion
	}

	#region Interface
	/// <summary>
	/// Sprite animations
	/// </summary>
	[HideInInspector]
	public List<AnimationObject> animations = new List<AnimationObject>();

	/// <summary>
	/// Play animation automatically (-1 do not play)
	/// </summary>
	[HideInInspector]
	public int playAutomatically = -1;
	#endregion

	#region Private Properties
	/// <summary>
	/// Current animation
	/// </summary>
	private AnimationObject _currentAnim = null;

	/// <summary>
	/// Current frame
	/// </summary>
	private int _currentFrame = 0;

	/// <summary>
	/// Is the current animation playing
	/// </summary>
	private bool _isPlaying = false;
	
	/// <summary>
	/// Reference to the SpriteMesh
	/// </summary>
	private fgSpriteMesh _spriteMesh;

	/// <summary>
	/// Animation timer
	/// </summary>
	private float _animTimer;
	#endregion

	#region Properties
	/// <summary>
	/// Returns whether the animation is currently playing or not
	/// </summary>
	public bool IsPlaying {
		get {
			return _isPlaying;
		}
	}

	/// <summary>
	/// Gets current animation id (String.Empty if no animation is played)
	/// </summary>
	public string CurrentAnimationID {
		get {
			if (_currentAnim != null) {
				return _currentAnim.id;
			}
			return String.Empty;
		}
	}

	/// <summary>
	/// Gets the current frame number
	/// </summary>
	public int CurrentFrame {
		get {
			return _currentFrame;
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Starts to play an animation if playAutomatically has a value other than -1 and looks up sprite mesh
	/// </summary>
	private void Awake() {
		if (playAutomatically != -1) {
			Play(animations[playAutomatically].id);
		}
		_spriteMesh = GetComponent<fgSpriteMesh>();
	}

	/// <summary>
	/// Play a single animation from start
	/// </summary>
	/// <param name="pID">The id of the animation to play</param>
	public void Play(string pID) {
		Play(pID, 0);
	}

	/// <summary>
	/// Play the current animation
	/// </summary>
	public void Play() {
		if (_currentAnim == null) {
			return;
		}
		_isPlaying = true;
	}

	/// <summary>
	/// Play a single animation with a specified starting frame (index based in animation frames list)
	/// </summary>
	/// <param name="pID">The id of the animation to play</param>
	/// <param name="pStartFrame">The frame to play from</param>
	public void Play(string pID, int pStartFrame) {
		_currentAnim = GetAnimationObjectFromID(pID);
		_currentFrame = pStartFrame;
		_isPlaying = _currentAnim != null;
		_animTimer = 0;
	}

	/// <summary>
	/// Stop the current animation from playing
	/// </summary>
	public void Stop() {
		Stop(_currentFrame);
	}

	/// <summary>
	/// Stop the current animation from playing at a certain frame
	/// </summary>
	/// <param name="pStopAtFrame">Frame to stop at (index based in animation frames list)</param>
	public void Stop(int pStopAtFrame) {
		if (_currentAnim == null) {
			return;
		}
		pStopAtFrame = Mathf.Clamp(pStopAtFrame, 0, _currentAnim.frames.Count - 1);
		_currentFrame = pStopAtFrame;
		DrawFrame(_currentAnim.frames[_currentFrame]);
		_isPlaying = false;
	}

	/// <summary>
	/// Do the animation updating
	/// </summary>
	private void Update() {
		//Handle animation
		if (_isPlaying) {
			_animTimer += Time.deltaTime;

			if (_animTimer >= 1f / _currentAnim.frameRate) {

				//Go to next frame
				_currentFrame++;

				//If we reached the end (count is one number above the frame index, match count with _currentFrame)
				if (_currentFrame >= _currentAnim.frames.Count) {

					//Depending on animation type we do something different
					switch (_currentAnim.type) {
						case AnimationObject.Type.Once:
							_currentFrame = _currentAnim.frames.Count - 1;
							Stop();
							break;
						case AnimationObject.Type.Loop:
							_currentFrame = 0;
							break;
					}
				}
				DrawFrame(_currentAnim.frames[_currentFrame]);
				_animTimer = 0;
			}
		}
	}

	/// <summary>
	/// Draws a frame from the sprite sheet onto the Sprite Mesh
	/// </summary>
	/// <param name="pFrame">Frame to draw (sprite array index)</param>
	private void DrawFrame(int pFrame) {
		_spriteMesh.Sprite = pFrame;
	}

	/// <summary>
	/// Get an animation based on it's id
	/// </summary>
	/// <param name="pID">Animation id</param>
	/// <returns>Instance of animation object</returns>
	private AnimationObject GetAnimationObjectFromID(string pID) {
		foreach (var anim in animations) {
			if (anim.id == pID) {
				return anim;
			}
		}
		return null;
	}
	#endregion
}
