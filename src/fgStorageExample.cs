using UnityEngine;

/// <summary>
/// Example on how to use fgStorage
/// </summary>
public class fgStorageExample : MonoBehaviour {

	#region Private
	/// <summary>
	/// String to save
	/// </summary>
	private string _saveString = "Change me!";

	/// <summary>
	/// Loaded string
	/// </summary>
	private string _loadedString = string.Empty;

	/// <summary>
	/// Used to scroll
	/// </summary>
	private Vector2 _scroll = Vector2.zero;
	#endregion
	#region Private Methods
	/// <summary>
	/// Load if exists
	/// </summary>
	private void Awake() {
		if (fgStorage.persistent.Has("saveString")) {
			_saveString = fgStorage.persistent.GetString("saveString");
		}
	}

	/// <summary>
	/// Creates a window
	/// </summary>
	private void OnGUI() {
		GUI.Window(0, new Rect(Screen.width / 2 - (Screen.width / 4), Screen.height / 2 - (Screen.height / 3), (Screen.width / 4) * 2, (Screen.height / 3) * 2), OnWindow, "Storage Example");
	}

	/// <summary>
	/// Draw the window
	/// </summary>
	private void OnWindow(int pNum) {

		_scroll = GUILayout.BeginScrollView(_scroll);

		GUILayout.BeginHorizontal();
		_saveString = GUILayout.TextArea(_saveString, GUILayout.Width(100), GUILayout.Height(48));
		if (GUILayout.Button("Save String", GUILayout.Height(48))) {
			fgStorage.persistent.Set("saveString", _saveString, true); //Autoflush set to true so the changes are saved instantly
		}
		GUILayout.EndHorizontal();

		if (GUILayout.Button("Get saved string: " + _loadedString, GUILayout.Height(48))) {
			if (fgStorage.persistent.Has("saveString")) {
				_loadedString = fgStorage.persistent.GetString("saveString");
			} else {
				_loadedString = "Nothing to load!";
			}
		}

		if (GUILayout.Button("Clear storage", GUILayout.Height(48))) {
			fgStorage.persistent.Delete();
			_saveString = "Change me!";
			_loadedString = string.Empty;
		}

		GUILayout.EndScrollView();
	}
	#endregion
}
