/*
 * Draws one sprite from an fgSpriteGroup atlas, either as a plain mesh or as nine-slice, and swaps
 * sprite and color for hover and press. Setters store into settings and rebuild through
 * UpdateMesh. InternalMeshUpdate is the one rebuild path: it hands geometry to
 * fgSpriteRendererMesh or fgSpriteRendererNineslice and keeps the returned SpriteInfo for Center,
 * Width and Height. It can also fit a trigger BoxCollider. Rebuilds are also triggered by atlas
 * rebuilds, by nine-slice scale changes in Update, and by the button handlers.
 */
using UnityEngine;

//////////////////////////////////////////////////////////
//
// SpriteMesh
// renders a 2D sprite using a mesh.
//
///////////////////////////////////////////////////////////


[AddComponentMenu("EvriraGames/2D/SpriteMesh")]
[ExecuteInEditMode] 
public class fgSpriteMesh : fgSpriteBase 
{
	public enum RenderType { Mesh, NineSlice }
	public enum Anchor { FromTexture, UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[System.Serializable]
	public class SpriteSettings
	{	
		public fgSpriteGroup spriteGroup;
		public int sprite;

		public float size = 1;

		public bool autoCreateCollider;
		
		public RenderType renderType;

		public Color spriteColor = new Color(0.5f,0.5f,0.5f,1.0f);

		public Vector4 border = Vector4.zero;

		public Anchor	spriteAnchor = Anchor.MiddleCenter;

		public Vector3	spriteAnchorOffset = Vector3.zero;

		public Vector4 	bleedCompensation = Vector4.zero;

		public int 	buttonOverSprite;
		public Color	buttonOverColor = new Color(0.8f,0.8f,0.8f,1.0f);
		public int   buttonDownSprite;
		public Color	buttonDownColor = new Color(1.0f,1.0f,1.0f,1.0f);
	}


	[HideInInspector]
	public SpriteSettings settings = new SpriteSettings();

	private fgSpriteAnimation _spriteAnimation = null;
	private fgSpriteTextMesh _spriteTextMesh = null;

	/// <summary>
	/// Unsubscribes from the old group before switching and resubscribes only while active, so
	/// atlas rebuilds reach only the current group's sprites.
	/// </summary>
	public fgSpriteGroup SpriteGroup
	{
		get { return settings.spriteGroup; }
		set
		{
			if(settings.spriteGroup != value)
			{
				OnDisable();
				settings.spriteGroup = value;
				if(isActiveAndEnabled) OnEnable();
				UpdateMesh();
			}
		}
	}

	public float Size
	{
		get { return settings.size; }
		set
		{
			if(settings.size != value)
			{
				settings.size = value;
				UpdateMesh();
			}
		}
	}
	
	public Color SpriteColor
	{
		get { return settings.spriteColor; }
		set
		{
			if(settings.spriteColor != value)
			{
				settings.spriteColor = value;
				UpdateMesh();
			}
		}
	}
	
	public bool AutoCreateCollider
	{
		get { return settings.autoCreateCollider; }
		set
		{
			if(settings.autoCreateCollider != value)
			{
				settings.autoCreateCollider = value;
				UpdateMesh();
			}
		}
	}

	public int Sprite
	{
		get { return settings.sprite; }
		set
		{
			if(settings.sprite != value)
			{
				settings.sprite = value;
				UpdateMesh();
			}
		}
	}

	public Anchor SpriteAnchor
	{
		get { return settings.spriteAnchor; }
		set
		{
			if(settings.spriteAnchor != value)
			{
				settings.spriteAnchor = value;
				UpdateMesh();
			}
		}
	}	

	public Vector3 SpriteAnchorOffset
	{
		get { return settings.spriteAnchorOffset; }
		set
		{
			if(settings.spriteAnchorOffset != value)
			{
				settings.spriteAnchorOffset = value;
				UpdateMesh();
			}
		}
	}	
	
	public Vector4 BleedCompensation
	{
		get { return settings.bleedCompensation; }
		set
		{
			if(settings.bleedCompensation != value)
			{
				settings.bleedCompensation = value;
				UpdateMesh();
			}
		}
	}

	public RenderType SpriteRenderType
	{
		get { return settings.renderType; }
		set
		{
			if(settings.renderType != value)
			{								
				settings.renderType = value;
				UpdateMesh();
			}
		}
	}

	/// <summary>
	/// Unlike the other setters, this rebuilds the mesh even when the value is unchanged.
	/// </summary>
	public Vector4 Border
	{
		get { return settings.border; }
		set 
		{
			settings.border = value;
			UpdateMesh();
		}
	}
	
	/// <summary>
	/// These four button settings do not rebuild the mesh; they show up on the next hover or press.
	/// </summary>
	public int ButtonOverSprite
	{
		get { return settings.buttonOverSprite; }
		set { settings.buttonOverSprite = value; }
	}
	
	public Color ButtonOverColor
	{
		get { return settings.buttonOverColor; }
		set { settings.buttonOverColor = value; }
	}
	
	public int ButtonDownSprite
	{
		get { return settings.buttonDownSprite; }
		set { settings.buttonDownSprite = value; }
	}
	
	public Color ButtonDownColor
	{
		get { return settings.buttonDownColor; }
		set { settings.buttonDownColor = value; }
	}

	/// <summary>
	/// Looked up lazily and cached; a null result is searched again on each access.
	/// </summary>
	public fgSpriteAnimation SpriteAnimation
	{
		get
		{
			if(_spriteAnimation == null)
			{
				_spriteAnimation = GetComponent<fgSpriteAnimation>();
			}

			return _spriteAnimation;
		}
	}

	public fgSpriteTextMesh SpriteTextMesh
	{
		get
		{
			
			if(_spriteTextMesh == null)
			{
				_spriteTextMesh = GetComponentInChildren<fgSpriteTextMesh>();
			}

		   return _spriteTextMesh;
			}
	}

	/// <summary>
	/// Starting at (1,1,1), a nine-slice sprite is not rebuilt by Update until its scale differs
	/// from that.
	/// </summary>
	Vector3 _lastScale = Vector3.one;

	protected override void Init()
	{
		if(settings.spriteGroup != null)
		{
			renderer.material = settings.spriteGroup.material;
		}
		base.Init();
	}

	void OnEnable()
	{
		if(settings.spriteGroup != null)
		{
			settings.spriteGroup.OnRebuiltAtlas += UpdateMesh;
		}
	}

	void OnDisable()
	{
		if(settings.spriteGroup != null)
		{
			settings.spriteGroup.OnRebuiltAtlas -= UpdateMesh;
		}
	}

	void Update()
	{
		UpdateButton();

		if(settings.renderType == RenderType.NineSlice && transform.localScale != _lastScale)
		{
			UpdateMesh();
			_lastScale 	= transform.localScale;
		}
		
	}
	
	protected override void UpdateMesh()
	{
		InternalMeshUpdate(Sprite, SpriteColor);
	}

	/// <summary>
	/// Result of a render pass; Center also becomes the auto-created collider's center.
	/// </summary>
	public class SpriteInfo
	{
		//Units in Size (not world units)
		public float Width;
		public float Height;

		public Vector3 Center = Vector3.zero;
	}

	private SpriteInfo _spriteInfo = new SpriteInfo();

	public Vector3 Center
	{
		get{return _spriteInfo.Center;}
	}
	
	public float Width
	{
		get{return _spriteInfo.Width;}
	}
	
	public float Height
	{
		get{return _spriteInfo.Height;}
	}


	/// <summary>
	/// Without a group it returns at once, leaving mesh and collider as they were. pSprite must be
	/// a valid index into the group's textureData. The collider is the crop size times
	/// Size*SizeMod, with 0.1 depth added. Example: a 64x32 sprite at Size 1 gives 0.64 x 0.32 x
	/// 0.1. A non-box collider is destroyed and replaced.
	/// </summary>
	void InternalMeshUpdate(int pSprite, Color pMeshColor)
	{

		if(settings.spriteGroup == null)
		{
			return;
		}

		renderer.material = settings.spriteGroup.material;
		switch(settings.renderType)
		{
			case RenderType.Mesh:		_spriteInfo = fgSpriteRendererMesh.Render(this, pSprite, _mesh, renderer, pMeshColor);	break;
			case RenderType.NineSlice:	_spriteInfo = fgSpriteRendererNineslice.Render(this, pSprite, _mesh, renderer, pMeshColor, Border);	break;
		}

		int spriteWidth = (int)settings.spriteGroup.textureData[pSprite].cropRect.width;
		int spriteHeight = (int)settings.spriteGroup.textureData[pSprite].cropRect.height;

		if(settings.autoCreateCollider)
		{
			BoxCollider simpleCollider = collider as BoxCollider;
			
			if(simpleCollider == null)
			{			
				if(collider != null)
				{
					DestroyImmediate(collider);
				}
				
				simpleCollider = gameObject.AddComponent<BoxCollider>();	
			}
			
			simpleCollider.center = _spriteInfo.Center;
			simpleCollider.size = new Vector3(spriteWidth, spriteHeight, 0)*(Size*SizeMod);
			simpleCollider.size += Vector3.forward*0.1f;
			simpleCollider.isTrigger = true;
		}

	}
	
	/// <summary>
	/// Called by name from the base class's signals: leaving restores the normal sprite and color.
	/// </summary>
	protected override void OnButtonOut() 
	{
		InternalMeshUpdate(Sprite, SpriteColor);
	} 
	
	protected override void OnButtonOver() 
	{
		InternalMeshUpdate(ButtonOverSprite, ButtonOverColor);
	}	
	
	protected override void OnButtonDown()
	{		
		InternalMeshUpdate(ButtonDownSprite, ButtonDownColor);
	}

	/// <summary>
	/// Routed through the Size setter, so a pixel-perfect size rebuilds the mesh.
	/// </summary>
	protected override void SetPixelPerfectSize(float pSize)
	{
		Size = pSize;
	}
}
