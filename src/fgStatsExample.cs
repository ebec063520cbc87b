using UnityEngine;

/// <summary>
/// Example on how to use fgStats
/// </summary>
public class fgStatsExample : MonoBehaviour {
	#region Private
	/// <summary>
	/// Start counting playing time
	/// </summary>
	private float _startTime;

	/// <summary>
	/// Scrollview position
	/// </summary>
	private Vector2 _scroll = Vector2.zero;
	#endregion

	#region Private Methods
	/// <summary>
	/// Creates a Window
	/// </summary>
	private void OnGUI() {
		GUI.Window(0, new Rect(Screen.width / 2 - (Screen.width / 4), Screen.height / 2 - (Screen.height / 3), (Screen.width / 4) * 2, (Screen.height / 3) * 2), OnWindow, "Stats Example");
	}

	/// <summary>
	/// Draw the Window
	/// </summary>
	private void OnWindow(int pNum) {

		_scroll = GUILayout.BeginScrollView(_scroll);

		if (GUILayout.Button("Jump!", GUILayout.Height(48))) {
			fgStats.Set("jump", 1, fgStats.TYPE.INT, fgStats.SORT.ACCUMULATE);
		}

		if (_startTime == 0) {
			if (GUILayout.Button("Start playing", GUILayout.Height(48))) {
				_startTime = Time.time;
			}
		} else {
			if (GUILayout.Button("Stop playing", GUILayout.Height(48))) {
				fgStats.Set("playtime", (Time.time - _startTime), fgStats.TYPE.TIME, fgStats.SORT.ACCUMULATE);
				_startTime = 0;
			}
		}

		if (GUILayout.Button("Clear stats", GUILayout.Height(48))) {
			fgStats.Reset();
			_startTime = 0;
		}

		//Gives us some space
		GUILayout.Space(8);

		//Displays saved stats
		GUILayout.Label("Total jumps: " + fgStats.GetBest("jump"));
		GUILayout.Label("Total playtime: " + fgStats.GetBest("playtime"));

		GUILayout.EndScrollView();
	}
	#endregion
}
