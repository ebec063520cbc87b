using UnityEngine;

/// <summary>
/// Provides the interface to directly draw sprites using a standard mesh renderer
/// </summary>
public static class fgSpriteRendererMesh {
	#region Private Properties
	private static Vector3[] vertices = new Vector3[4];
	private static int[] triangles = new int[6];
	private static Vector2[] uvs = new Vector2[4];
	private static Color[] colors = new Color[4];
	#endregion

	#region Interface
	/// <summary>
	/// Draws the sprite based on current settings
	/// </summary>
	/// <param name="pSpriteMesh">The sprite mesh object holding all the data for the sprite</param>
	/// <param name="pSprite">The sprite number to draw from the texture atlas</param>
	/// <param name="pMesh">Mesh object used for transferring data to the GPU</param>
	/// <param name="pRenderer">Renderer object used for setting material and flipping sprite</param>
	/// <param name="pMeshColor">Sets the vertex color</param>
	public static fgSpriteMesh.SpriteInfo Render(fgSpriteMesh pSpriteMesh, int pSprite, Mesh pMesh, Renderer pRenderer, Color pMeshColor) {
		//Get the scale factor
		float scaleFactor = pSpriteMesh.Size * fgSpriteBase.SizeMod;


		
		//Get the size of the cropped sprite
		int width = (int)pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.width;
		int height = (int)pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.height;

		//Get the uv rectangle of the current sprite
		Rect uvRect = pSpriteMesh.SpriteGroup.uvRectangles[pSprite];

		//Apply bleed compensation to the sprites rectangle
		if (pSpriteMesh.BleedCompensation != Vector4.zero) {
			float atlasTexelWidth = 1f / pSpriteMesh.SpriteGroup.atlas.width;
			float atlasTexelHeight = 1f / pSpriteMesh.SpriteGroup.atlas.height;

			float pl = atlasTexelWidth * pSpriteMesh.BleedCompensation.x;
			float pt = atlasTexelHeight * pSpriteMesh.BleedCompensation.y;
			float pr = atlasTexelWidth * pSpriteMesh.BleedCompensation.z;
			float pb = atlasTexelHeight * pSpriteMesh.BleedCompensation.w;

			uvRect = new Rect(uvRect.x + pl, uvRect.y + pb, uvRect.width - pl - pr, uvRect.height - pb - pt);
		}

		//Get the offset based on settings
		Vector3 offset = GetAnchorOffset(pSpriteMesh, pSprite, width, height);

		//Set vertices
		vertices[0] = new Vector3(offset.x + pSpriteMesh.BleedCompensation.x, offset.y + pSpriteMesh.BleedCompensation.w, offset.z) * scaleFactor;
		vertices[1] = new Vector3(offset.x + pSpriteMesh.BleedCompensation.x, offset.y + height - pSpriteMesh.BleedCompensation.y, offset.z) * scaleFactor;
		vertices[2] = new Vector3(offset.x + width - pSpriteMesh.BleedCompensation.z, offset.y + height - pSpriteMesh.BleedCompensation.y, offset.z) * scaleFactor;
		vertices[3] = new Vector3(offset.x + width - pSpriteMesh.BleedCompensation.z, offset.y + pSpriteMesh.BleedCompensation.w, offset.z) * scaleFactor;
		
		//Set the triangles
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 0;
		triangles[4] = 2;
		triangles[5] = 3;

		//Set the uvs
		uvs[0] = new Vector2(uvRect.x, uvRect.y);
		uvs[1] = new Vector2(uvRect.x, uvRect.y + uvRect.height);
		uvs[2] = new Vector2(uvRect.x + uvRect.width, uvRect.y + uvRect.height);
		uvs[3] = new Vector2(uvRect.x + uvRect.width, uvRect.y);

		//Set color
		colors[0] = pMeshColor;
		colors[1] = pMeshColor;
		colors[2] = pMeshColor;
		colors[3] = pMeshColor;

		//Set the mesh data
		pMesh.Clear();
		pMesh.vertices = vertices;
		pMesh.triangles = triangles;
		pMesh.uv = uvs;
		pMesh.colors = colors;

		//Return sprite info
		return new fgSpriteMesh.SpriteInfo {
			Center = new Vector3((vertices[1].x + vertices[2].x) / 2f, (vertices[0].y + vertices[1].y) / 2f, 0), //Make sure we apply bleed compensation here
			Width = vertices[2].x - vertices[1].x,
			Height = vertices[1].y - vertices[0].y
		};
	}

	#endregion

	#region Private Methods
	/// <summary>
	/// Gets the anchor offset based on the current anchor settings
	/// </summary>
	/// <param name="pSprite">The sprite to calculate for</param>
	/// <param name="pWidth">Width of the sprite part</param>
	/// <param name="pHeight">Height of the sprite part</param>
	/// <returns>Anchor offset</returns>
	public static Vector3 GetAnchorOffset(fgSpriteMesh pSpriteMesh, int pSprite, int pWidth, int pHeight) {
		float offsetX = pWidth;
		float offsetY = pHeight;

		float x = 0;
		float y = 0;

		//Depending on the alignment we use different X pivots
		switch (pSpriteMesh.SpriteAnchor) {
			case fgSpriteMesh.Anchor.UpperCenter:
			case fgSpriteMesh.Anchor.MiddleCenter:
			case fgSpriteMesh.Anchor.LowerCenter:
				x = -(offsetX / 2);
				break;
			case fgSpriteMesh.Anchor.UpperRight:
			case fgSpriteMesh.Anchor.MiddleRight:
			case fgSpriteMesh.Anchor.LowerRight:
				x = -offsetX;
				break;
		}

		//Depending on the alignment we use different Y pivots
		switch (pSpriteMesh.SpriteAnchor) {
			case fgSpriteMesh.Anchor.MiddleLeft:
			case fgSpriteMesh.Anchor.MiddleCenter:
			case fgSpriteMesh.Anchor.MiddleRight:
				y = -(offsetY / 2);
				break;
			case fgSpriteMesh.Anchor.UpperLeft:
			case fgSpriteMesh.Anchor.UpperCenter:
			case fgSpriteMesh.Anchor.UpperRight:
				y = -offsetY;
				break;
		}

		//Top left keeps its pivot at the upper left corner
		if (pSpriteMesh.SpriteAnchor == fgSpriteMesh.Anchor.UpperLeft) {
			x = 0;
			y = -offsetY;
		}

		return new Vector3(x + pSpriteMesh.SpriteAnchorOffset.x, y + pSpriteMesh.SpriteAnchorOffset.y, pSpriteMesh.SpriteAnchorOffset.z);
	}
	#endregion
}
