using UnityEngine;

/// <summary>
/// Provides the interface to directly draw 9 sliced sprites using a standard mesh renderer
/// </summary>
public static class fgSpriteRendererNineslice {
	#region Private Variables
	private static Vector3[] vertices = new Vector3[16];
	private static int[] triangles = new int[6 * 9];
	private static Vector2[] uvs = new Vector2[16];
	private static Color[] colors = new Color[16];
	#endregion

	#region Interface
	/// <summary>
	/// Draws a 9 sliced sprite based on current settings
	/// </summary>
	/// <param name="pSpriteMesh">The sprite mesh object holding all the data for the sprite</param>
	/// <param name="pSprite">The sprite number to draw from the texture atlas</param>
	/// <param name="pMesh">Mesh object used for transferring data to the GPU</param>
	/// <param name="pRenderer">Renderer object used for setting material and flipping sprite</param>
	/// <param name="pMeshColor">Sets the vertex color</param>
	/// <param name="pBorder">Optional border, if zero value provided we use the optical boundaries retrieved from the unpacker</param>
	public static fgSpriteMesh.SpriteInfo Render(fgSpriteMesh pSpriteMesh, int pSprite, Mesh pMesh, Renderer pRenderer, Color pMeshColor, Vector4 pBorder) {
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

		//Special treatment of sprite destined to be 9 sliced, figure out border
		float borderLeft = pBorder.x * scaleFactor * (1 / Mathf.Max(0.0001f, pSpriteMesh.transform.localScale.x));
		float borderTop = pBorder.y * scaleFactor * (1 / Mathf.Max(0.0001f, pSpriteMesh.transform.localScale.y));
		float borderRight = pBorder.z * scaleFactor * (1 / Mathf.Max(0.0001f, pSpriteMesh.transform.localScale.x));
		float borderBottom = pBorder.w * scaleFactor * (1 / Mathf.Max(0.0001f, pSpriteMesh.transform.localScale.y));

		//These are used for easier definition of indices plus we only need one set of UVs
		Vector4 borderGeom = new Vector4(borderLeft, borderTop, borderRight, borderBottom);

		//Figure out UV border from original border, need to do this because we can adjust border in the inspector or by scripting
		float borderLeftUV = pBorder.x / pSpriteMesh.SpriteGroup.atlas.width;
		float borderTopUV = pBorder.y / pSpriteMesh.SpriteGroup.atlas.height;
		float borderRightUV = pBorder.z / pSpriteMesh.SpriteGroup.atlas.width;
		float borderBottomUV = pBorder.w / pSpriteMesh.SpriteGroup.atlas.height;

		//These are used for easier definition of indices
		Vector4 borderUV = new Vector4(borderLeftUV, borderTopUV, borderRightUV, borderBottomUV);

		//Get the offset based on settings
		Vector3 offset = GetAnchorOffset(pSpriteMesh, pSprite, width, height);

		//Set vertices, upper left corner/column
		vertices[0] = new Vector3(offset.x + pSpriteMesh.BleedCompensation.x, offset.y + height - pSpriteMesh.BleedCompensation.y, offset.z) * scaleFactor; //top left
		vertices[1] = vertices[0] + Vector3.right * borderGeom.x; //top left after border
		vertices[3] = new Vector3(offset.x + width - pSpriteMesh.BleedCompensation.z, offset.y + height - pSpriteMesh.BleedCompensation.y, offset.z) * scaleFactor; //top right
		vertices[2] = vertices[3] - Vector3.right * borderGeom.z; //top right before border
		vertices[4] = vertices[0] + Vector3.down * borderGeom.y; //left before border
		vertices[5] = vertices[1] + Vector3.down * borderGeom.y; //left after border
		vertices[6] = vertices[2] + Vector3.down * borderGeom.y; //right before border
		vertices[7] = vertices[3] + Vector3.down * borderGeom.y; //right after border

		//Set vertices, lower right corner
		vertices[12] = new Vector3(offset.x + pSpriteMesh.BleedCompensation.x, offset.y + pSpriteMesh.BleedCompensation.w, offset.z) * scaleFactor; //bottom left
		vertices[13] = vertices[12] + Vector3.right * borderGeom.x; //bottom left after border
		vertices[15] = new Vector3(offset.x + width - pSpriteMesh.BleedCompensation.z, offset.y + pSpriteMesh.BleedCompensation.w, offset.z) * scaleFactor; //bottom right
		vertices[14] = vertices[15] - Vector3.right * borderGeom.z; //bottom right before border
		vertices[8] = vertices[12] + Vector3.up * borderGeom.w; //left after border
		vertices[9] = vertices[13] + Vector3.up * borderGeom.w; //right after border
		vertices[10] = vertices[14] + Vector3.up * borderGeom.w; //left before border
		vertices[11] = vertices[15] + Vector3.up * borderGeom.w; //right before border

		//Set the triangles
		AddTriangle(0, 4, 0, 1); //Top left corner
		AddTriangle(1, 4, 1, 5);
		AddTriangle(2, 5, 1, 2); //Top middle
		AddTriangle(3, 5, 2, 6);
		AddTriangle(4, 6, 2, 3); //Top right corner
		AddTriangle(5, 6, 3, 7);
		AddTriangle(6, 8, 4, 5); //Left middle
		AddTriangle(7, 8, 5, 9);
		AddTriangle(8, 9, 5, 6); //Middle middle
		AddTriangle(9, 9, 6, 10);
		AddTriangle(10, 10, 6, 7); //Right middle
		AddTriangle(11, 10, 7, 11);
		AddTriangle(12, 12, 8, 9); //Bottom left corner
		AddTriangle(13, 12, 9, 13);
		AddTriangle(14, 13, 9, 10); //Bottom middle
		AddTriangle(15, 13, 10, 14);
		AddTriangle(16, 14, 10, 11); //Bottom right corner
		AddTriangle(17, 14, 11, 15);

		//Set the uvs, upper left corner/column
		uvs[0] = new Vector2(uvRect.x, uvRect.y + uvRect.height); //Top left
		uvs[1] = uvs[0] + Vector2.right * borderUV.x; //Left after border
		uvs[3] = new Vector2(uvRect.x + uvRect.width, uvRect.y + uvRect.height); //Top right
		uvs[2] = uvs[3] - Vector2.right * borderUV.z; //Right before border
		uvs[4] = uvs[0] - Vector2.up * borderUV.y; //Left before border
		uvs[5] = uvs[1] - Vector2.up * borderUV.y; //Left after border
		uvs[6] = uvs[2] - Vector2.up * borderUV.y; //Right before border
		uvs[7] = uvs[3] - Vector2.up * borderUV.y; //Right after border

		//Set the uvs, lower right corner
		uvs[12] = new Vector2(uvRect.x, uvRect.y); //Bottom left
		uvs[13] = uvs[12] + Vector2.right * borderUV.x;
		uvs[15] = new Vector2(uvRect.x + uvRect.width, uvRect.y); //Bottom right
		uvs[14] = uvs[15] - Vector2.right * borderUV.z;
		uvs[8] = uvs[12] + Vector2.up * borderUV.w; //Left after border
		uvs[9] = uvs[13] + Vector2.up * borderUV.w; //Right after border
		uvs[10] = uvs[14] + Vector2.up * borderUV.w; //Left before border
		uvs[11] = uvs[15] + Vector2.up * borderUV.w; //Right before border


		//Set color
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = pMeshColor;
		}

		//Set the mesh data
		pMesh.Clear();
		pMesh.vertices = vertices;
		pMesh.triangles = triangles;
		pMesh.uv = uvs;
		pMesh.colors = colors;

		//Return sprite info
		return new fgSpriteMesh.SpriteInfo {
			Center = new Vector3((vertices[0].x + vertices[3].x) / 2f, (vertices[0].y + vertices[12].y) / 2f, 0), //Make sure we apply bleed compensation here
			Width = vertices[3].x - vertices[0].x,
			Height = vertices[0].y - vertices[12].y
		};
	}

	/// <summary>
	/// Adds a triangle to a triangle list
	/// </summary>
	/// <param name="tri">Triangle to set</param>
	/// <param name="t0">Index of first point</param>
	/// <param name="t1">Index of second point</param>
	/// <param name="t2">Index of third point</param>
	private static void AddTriangle(int tri, int t0, int t1, int t2) {
		int triListOffset = 3 * tri;
		triangles[triListOffset] = t0;
		triangles[triListOffset + 1] = t1;
		triangles[triListOffset + 2] = t2;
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
		if(pSpriteMesh.SpriteAnchor == fgSpriteMesh.Anchor.UpperLeft) {
			x = 0;
			y = -offsetY;
		}

		return new Vector3(x + pSpriteMesh.SpriteAnchorOffset.x, y + pSpriteMesh.SpriteAnchorOffset.y, pSpriteMesh.SpriteAnchorOffset.z);
	}
	#endregion
}
