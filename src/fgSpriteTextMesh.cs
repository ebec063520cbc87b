using UnityEngine;

/// <summary>
/// A sprite that shows a line of text
/// </summary>
[AddComponentMenu("EvriraGames/2D/SpriteTextMesh")]
public class fgSpriteTextMesh : fgSpriteBase
{
	/// <summary>
	/// The text shown
	/// </summary>
	public string text = string.Empty;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}
