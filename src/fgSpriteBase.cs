/*
 * Base component for mesh-drawn sprites. It pins the object to a screen edge or corner of a
 * camera, can turn it to face that camera, and turns mouse input into button states. Awake calls
 * the virtual Init, then creates a Mesh if needed and calls the virtual UpdateMesh, which
 * subclasses fill. LateUpdate re-aligns the sprite when the screen size or camera position
 * changes. UpdateButton, called by subclasses, raycasts the mouse against the sprite's colliders.
 * It then calls OnButtonOut/Over/Down by name on each fgSpriteBase in this hierarchy and raises
 * OnButtonClicked. MakePixelPerfect derives a size and hands it to the virtual
 * SetPixelPerfectSize.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class fgSpriteBase : MonoBehaviour
{
	public enum XAlign { No, Left, Center, Right }
	public enum YAlign { No, Top, Middle, Bottom }
	public enum ButtonType { None, Tap, Down, DownRepeat, Up }
	public enum LookAt { None, Full, Yaxis }

	[System.Serializable]
	public class BaseSettings
	{
		public Camera spriteCamera;
		public XAlign cameraXAlign;
		public YAlign cameraYAlign;
		public Vector3 cameraAlignmentOffset = Vector3.zero;
		public ButtonType typeOfButton;
		public LookAt cameraLookAt;
		public int pixelPerfectScreenHeight = 480;
	}

	public event System.Action<GameObject> OnButtonClicked;

	protected Mesh _mesh;

	public Camera SpriteCamera
	{
		get { return baseSettings.spriteCamera; }
		set
		{
			if(baseSettings.spriteCamera != value)
			{
				baseSettings.spriteCamera = value;
				UpdateAlignment();
			}
		}
	}

	public XAlign CameraXAlign
	{
		get { return baseSettings.cameraXAlign; }
		set
		{
			if(baseSettings.cameraXAlign != value)
			{
				baseSettings.cameraXAlign = value;
				UpdateAlignment();
			}
		}
	}

	public YAlign CameraYAlign
	{
		get { return baseSettings.cameraYAlign; }
		set
		{
			if(baseSettings.cameraYAlign != value)
			{
				baseSettings.cameraYAlign = value;
				UpdateAlignment();
			}
		}
	}

	public Vector3 CameraAlignOffset
	{
		get { return baseSettings.cameraAlignmentOffset; }
		set
		{
			if(baseSettings.cameraAlignmentOffset != value)
			{
				baseSettings.cameraAlignmentOffset = value;
				UpdateAlignment();
			}
		}
	}

	public ButtonType TypeOfButton
	{
		get { return baseSettings.typeOfButton; }
		set
		{
			if(baseSettings.typeOfButton != value)
			{
				baseSettings.typeOfButton = value;
			}
		}
	}

	public LookAt LookAtCamera
	{
		get { return baseSettings.cameraLookAt; }
		set
		{
			if(baseSettings.cameraLookAt != value)
			{
				baseSettings.cameraLookAt = value;
			}
		}
	}

	/// <summary>
	/// World units per sprite pixel at Size 1: a 100-pixel sprite with Size 1 spans 100*0.01 = 1
	/// world unit.
	/// </summary>
	public const float SizeMod = 0.01f;

	/// <summary>
	/// Cached screen size and camera position; LateUpdate compares against them. Starting at zero
	/// forces an alignment pass on the first frame.
	/// </summary>
	private Vector2 _prevScreenSize = Vector2.zero;
	private Vector3 _cameraOldPosition = Vector3.zero;

	private bool _isButtonDown = false;
	private bool _isMouseOver = false;
	private int _lastFingerID = -1;

	/// <summary>
	/// Reused by every raycast in IsScreenPositionOverButton.
	/// </summary>
	private RaycastHit _raycastHit = new RaycastHit();

	/// <summary>
	/// Hover tests rerun only when the mouse has moved since this position was stored.
	/// </summary>
	private Vector3 _lastOverPosition = Vector3.zero;
	/// <summary>
	/// Screen position of the press, used by Tap to cancel a press once the pointer drags too far.
	/// </summary>
	private Vector3 _lastFingerPosition = Vector3.zero;

	public fgSpriteBase.BaseSettings baseSettings = new fgSpriteBase.BaseSettings();

	/// <summary>
	/// Projects the chosen screen point into the world at the sprite's current depth, so only x/y
	/// move. Left and Bottom fall through to pixel 0. An axis set to No keeps the transform's own
	/// coordinate. Example: Right/Top on an 800x600 screen projects (800, 600); Center on a
	/// 801-wide screen uses integer halving, 400.
	/// </summary>
	protected void UpdateAlignment()
	{
		if(SpriteCamera == null) return;
		if(CameraXAlign == XAlign.No && CameraYAlign == YAlign.No) return;

		float pixelX = 0.0f;
		switch(CameraXAlign)
		{
			case XAlign.Center: 	pixelX = Screen.width/2; 	break;
			case XAlign.Right: 		pixelX = Screen.width; 		break;
		}

		float pixelY = 0.0f;
		switch(CameraYAlign)
		{
			case YAlign.Middle: 	pixelY = Screen.height/2; 	break;
			case YAlign.Top: 		pixelY = Screen.height; 	break;
		}			

		Vector3 pixelPos = SpriteCamera.ScreenToWorldPoint(new Vector3(pixelX, pixelY, DistanceToSpriteCamera()));

		if(CameraXAlign == XAlign.No) pixelPos = new Vector3(transform.position.x, pixelPos.y, pixelPos.z);
		if(CameraYAlign == YAlign.No) pixelPos = new Vector3(pixelPos.x, transform.position.y, pixelPos.z);
		transform.position = pixelPos+CameraAlignOffset;
	}

	/// <summary>
	/// Builds a plane through the camera, with the camera's forward as its normal, and casts along
	/// that normal from the sprite. For a sprite in front, the ray points away from the plane.
	/// Unity then reports a negative enter distance and ignores the false return, so negating it
	/// gives e.g. 5 for a sprite 5 units ahead.
	/// </summary>
	public float DistanceToSpriteCamera()
	{
		if(SpriteCamera == null) return 0.0f;

		Vector3 normal = SpriteCamera.transform.rotation*Vector3.forward;
		Plane plane = new Plane(normal, SpriteCamera.transform.position);
		float distance = 0.0f;
		
		plane.Raycast(new Ray(transform.position, normal), out distance);
		return -distance;
	}

	/// <summary>
	/// Init runs first so subclasses can set up material before the mesh is built. The new mesh
	/// becomes the MeshFilter's sharedMesh, so UpdateMesh writes straight into what is drawn.
	/// </summary>
	void Awake()
	{
		Init();

		if(_mesh == null || Application.isEditor )
		{
			if(_mesh == null)
			{
				_mesh = new Mesh();
				GetComponent<MeshFilter>().sharedMesh = _mesh;	
			}

			UpdateMesh();
		}
	}

	protected virtual void Init()
	{

	}

	protected virtual void UpdateMesh()
	{

	}

	/// <summary>
	/// LookAt Full copies the camera rotation outright; Yaxis keeps only the camera's yaw so the
	/// sprite stays upright.
	/// </summary>
	void LateUpdate()
	{
		if(SpriteCamera != null)
		{
			if(_prevScreenSize.x != Screen.width || _prevScreenSize.y != Screen.height || _cameraOldPosition != SpriteCamera.transform.position)
			{
				UpdateAlignment();
				_prevScreenSize = new Vector2(Screen.width, Screen.height);
				_cameraOldPosition = SpriteCamera.transform.position;
			}

			if(LookAtCamera != LookAt.None)
			{
				switch(LookAtCamera)
				{
					case LookAt.Full: transform.rotation = SpriteCamera.transform.rotation; break;
					case LookAt.Yaxis:	transform.rotation = Quaternion.Euler(0.0f, SpriteCamera.transform.rotation.eulerAngles.y, 0.0f); break;
				}
			}
		}
	}

	/// <summary>
	/// Mouse button 0 only. Hover changes are tracked only while not pressed. Tap clicks on release
	/// over the button, but cancels if the pointer leaves it or drifts over 10% of screen width
	/// from the press (80 pixels on an 800-wide screen). Down clicks once on press. DownRepeat
	/// clicks every frame while held, starting with the press frame. Up clicks on release after a
	/// press over the button, wherever the pointer is then.
	/// </summary>
	protected virtual void UpdateButton()
	{
		if(SpriteCamera != null)
		{	
			if(TypeOfButton != ButtonType.None)
			{

					if((!_isButtonDown) && Input.mousePosition != _lastOverPosition)
					{
						if(!_isMouseOver && IsMouseOverButton())
						{
							SignalButtonOver();
							_isMouseOver = true;
						}
						else if(_isMouseOver && !IsMouseOverButton())
						{
							SignalButtonOut();
							_isMouseOver = false;
						}

						_lastOverPosition = Input.mousePosition;
					}

					switch(TypeOfButton)
					{
						
						case ButtonType.Tap:		
						{
							if(Input.GetMouseButtonDown(0))
							{							
								if(IsMouseOverButton())
								{
									_lastFingerPosition = Input.mousePosition;
									SignalButtonDown();
									_isButtonDown = true;	
								}						
							}
							else if(_isButtonDown)
							{		
								if(Vector3.Distance(_lastFingerPosition, Input.mousePosition) > Screen.width*0.1f || !IsMouseOverButton())
								{
									SignalButtonOut();
									_isButtonDown = false;
								}				
								else if(Input.GetMouseButtonUp(0))
								{
									SignalOnButton();
									ResetButton();
								}
								else
								{
									SignalButtonDown();
								}
							}
								
						}
						break;
						case ButtonType.Down:case ButtonType.DownRepeat:
						{
							if(Input.GetMouseButtonDown(0))
							{					
								if(IsMouseOverButton())
								{
									if(TypeOfButton == ButtonType.Down)
									{
										SignalOnButton();
									}
									_isButtonDown = true;	
								}						
							}
							else if(_isButtonDown && Input.GetMouseButtonUp(0))
							{								
								ResetButton();
							}
						}
						break;
						case ButtonType.Up:
						{
							if(Input.GetMouseButtonDown(0))
							{							
								if(IsMouseOverButton())
								{
									SignalButtonDown();
									_isButtonDown = true;	
								}						
							}
							else if(Input.GetMouseButtonUp(0) && _isButtonDown)
							{
								SignalOnButton();
								ResetButton();
							}
						}
						break;
					}																								

					if(_isButtonDown) 
					{
					if(TypeOfButton == ButtonType.DownRepeat)
					{
						SignalOnButton();
					}
					}
			}
		}
	}

	/// <summary>
	/// Each fgSpriteBase on this object and its children gets the handler, called by name, so child
	/// sprites show the same state.
	/// </summary>
	void SignalButtonOut()
	{
		foreach(fgSpriteBase sprite in GetComponentsInChildren<fgSpriteBase>())
		{
			sprite.Invoke("OnButtonOut", 0);
		}
	}

	void SignalButtonOver()
	{
		foreach(fgSpriteBase sprite in GetComponentsInChildren<fgSpriteBase>())
		{
			sprite.Invoke("OnButtonOver", 0);
		}
	}

	void SignalButtonDown()
	{
		foreach(fgSpriteBase sprite in GetComponentsInChildren<fgSpriteBase>())
		{
			sprite.Invoke("OnButtonDown", 0);
		}
	}

	protected virtual void OnButtonOut() 
	{

	}

	protected virtual void OnButtonOver() 
	{

	}	

	protected virtual void OnButtonDown()
	{		

	}
	
	public bool IsMouseOverButton()
	{
		return IsScreenPositionOverButton(Input.mousePosition);
	}

	public bool IsTouchOverButton(Touch pTouch)
	{
		return IsScreenPositionOverButton(pTouch.position);
	}

	/// <summary>
	/// Needs a camera, a collider on this object and a button type other than None. It casts an
	/// unbounded ray and is true only if the first thing hit is one of this hierarchy's colliders;
	/// another collider in front makes it false.
	/// </summary>
	public bool IsScreenPositionOverButton(Vector2 pScreenPosition)
	{
		if(SpriteCamera != null && collider != null && TypeOfButton != ButtonType.None)
		{
			Collider[] colliders = GetComponentsInChildren<Collider>();
			if(colliders.Length == 0)
			{
				Debug.LogError("Warning, button ("+gameObject.name+") has no collider and will not work");
			}
			else if(Physics.Raycast(SpriteCamera.ScreenPointToRay(pScreenPosition), out _raycastHit, Mathf.Infinity))
			{
				foreach(Collider collider in colliders)
				{
					if(_raycastHit.collider == collider)
					{
						return true;
					}
				}
			}
		}

		return false;

	}

	/// <summary>
	/// Ends a press: shows the hover look if the pointer is still over the button, otherwise the
	/// normal look, then clears the pressed flag.
	/// </summary>
	void ResetButton()
	{
		if(IsMouseOverButton())
		{
			SignalButtonOver();
		}
		else
		{
			SignalButtonOut();
			_isMouseOver = false;
		}

		_isButtonDown = false;
	}

	/// <summary>
	/// Shows the pressed look, then raises OnButtonClicked with this GameObject.
	/// </summary>
	void SignalOnButton()
	{
		SignalButtonDown();

		if(OnButtonClicked != null)
			OnButtonClicked(gameObject);
	}

	/// <summary>
	/// Replaces any existing collider with a BoxCollider. The extra 0.1 depth gives a flat sprite
	/// some thickness for raycasts.
	/// </summary>
	protected void CreateCollider()
	{			
		if(collider != null)
		{
			DestroyImmediate(collider);
		}

		BoxCollider simpleCollider = gameObject.AddComponent<BoxCollider>();		
		simpleCollider.size = new Vector3(simpleCollider.size.x, simpleCollider.size.y, simpleCollider.size.z + 0.1f);
	}

	/// <summary>
	/// Derives a Size that makes one sprite pixel cover one screen pixel at pScreenHeight. It takes
	/// the world half-height visible at the sprite, divides by half the screen height (integer
	/// halving), then by SizeMod. Orthographic example: size 2.4 at height 480 gives 2.4/240/0.01 =
	/// 1. Perspective example: fov 60 at distance 10 gives tan(30°)*10 ≈ 5.77, and 5.77/240/0.01 ≈
	/// 2.4.
	/// </summary>
	public void MakePixelPerfect(int pScreenHeight, Camera pCamera)
	{
		if(pCamera == null) return;
		
		if(pCamera.isOrthoGraphic)
		{
			float scale = pCamera.orthographicSize;
			scale /= pScreenHeight/2;
			scale /= SizeMod;

			SetPixelPerfectSize(scale);
		}
		else
		{
			float scale = Mathf.Abs(Mathf.Tan(pCamera.fov * 0.5F * Mathf.Deg2Rad) * DistanceToSpriteCamera());
			scale /= pScreenHeight/2;
			scale /= SizeMod;

			SetPixelPerfectSize(scale);
		}
	}

	protected virtual void SetPixelPerfectSize(float pSize)
	{


	}
}
