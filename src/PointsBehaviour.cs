using UnityEngine;

public class PointsBehaviour : MonoBehaviour {

	public static PointsBehaviour instance;
	fgSpriteTextMesh stmText;
	int _points;
	public int Points {
		get { return _points; }
		set { 
			_points = value;
			stmText.Text = _points.ToString();
		}
	}
			
	// Use this for initialization
	void Start () {
		instance = this;
		stmText = GetComponent<fgSpriteTextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
