/*
 * Stand-in for the game engine's immediate-mode GUI (namespace UnityEngine): nothing is drawn.
 * Labels, buttons and text areas are kept for the start's "show"; a button returns true once for
 * the label that the start clicked, and a text area returns the text that the start typed.
 */
namespace UnityEngine {
	public sealed class GUILayoutOption { }

	public static class GUI {
		public delegate void WindowFunction(int id);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout {
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void Label(string text) { Engine.gui.Add("label: " + text); }

		public static bool Button(string text, params GUILayoutOption[] options) {
			Engine.gui.Add("button: " + text);
			if (Engine.guiClick != text.Trim()) return false;
			Engine.guiClick = null;
			return true;
		}

		public static string TextArea(string text, params GUILayoutOption[] options) {
			if (Engine.typed != null) text = Engine.typed;
			Engine.typed = null;
			Engine.gui.Add("text area: " + text);
			return text;
		}
	}
}
