/*
 * Holds an atlas texture and its material, plus per-sprite data indexed by sprite number: source
 * textures, uv rectangles and crop rectangles. Listeners subscribe to OnRebuiltAtlas, which is
 * raised through SignalAtlasRebuilt.
 */
using System;
using UnityEngine;

[Serializable]
public class fgSpriteGroup : MonoBehaviour
{		
	[System.Serializable]
	public class TextureData
	{
		public Rect cropRect;
	}
	
	public event System.Action OnRebuiltAtlas;

	public Texture2D[] textures;

	public Texture2D atlas;
	public Material material;
	
	public int padding = 1;	
	
	public int pixelPerfectScreenHeight = 480;
	
	[HideInInspector]	
	public Rect[] uvRectangles;

	[HideInInspector]	
	public TextureData[] textureData;	
	
	public void SignalAtlasRebuilt()
	{
		if(OnRebuiltAtlas != null)
		{
			OnRebuiltAtlas();
		}
	}

	/// <summary>
	/// Sorts a copy by name with string.CompareTo, leaving textures in its original order.
	/// </summary>
	public Texture2D[] GetSortedTexures()
	{
		Texture2D[] sortedArray = new Texture2D[textures.Length];

		for(int i = 0; i < textures.Length; i++)
		{
			sortedArray[i] = textures[i];
		}

		Array.Sort(sortedArray, (content1, content2) => content1.name.CompareTo(content2.name));

		return sortedArray;
	}

	public int TextureNameToSpriteID(string name)
	{
		return TextureNameToSpriteID(name, textures);
	}

	/// <summary>
	/// Linear search by exact name. A missing name also returns 0, the same as the first entry.
	/// </summary>
	public int TextureNameToSpriteID(string name, Texture2D[] list)
	{
		for(int i = 0; i < list.Length; i++)
		{
			if(list[i].name == name)
			{
				return i;
			}
		}

		return 0;
	}


}
