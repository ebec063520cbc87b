/*
 * The start: it does the engine player's part. It builds the scene that its argument names (game,
 * audio, stats, storage or sprite), reads commands one a line from standard input, runs frames of
 * the engine stand-in and prints what a player would see.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Run(args.Length > 0 ? args[0] : "game", Console.In);
	}

	public static void Run(string scene, TextReader input) {
		Open(scene);
		string line;
		while ((line = input.ReadLine()) != null && Command(line)) { }
	}

	public static void Open(string scene) {
		Engine.Start(Scenes.Builder(scene));
	}

	// Carries out one command; false once the run has ended.
	public static bool Command(string line) {
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1] : "";
		KeyCode key;
		GameObject target;
		switch (words[0]) {
			case "wait":
				for (int i = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) * 60); i > 0; i--) Frame();
				break;
			case "press":
				if (!Key(argument, out key)) break;
				bool held = Engine.held.Contains(key);
				Engine.held.Add(key);
				Engine.down.Add(key);
				Frame();
				if (!held) Engine.held.Remove(key);
				break;
			case "hold":
				if (!Key(argument, out key)) break;
				Engine.held.Add(key);
				Engine.down.Add(key);
				break;
			case "release":
				if (Key(argument, out key)) Engine.held.Remove(key);
				break;
			case "click":
				if (!Find(argument, out target)) break;
				Engine.mousePosition = ScreenPoint(target);
				Engine.mouseDown = true;
				Frame();
				Engine.mouseUp = true;
				Frame();
				break;
			case "touch":
				if (Find(argument, out target)) Engine.touches.Add(new Touch { position = ScreenPoint(target), phase = TouchPhase.Began });
				break;
			case "untouch":
				Engine.touches.Clear();
				break;
			case "gui":
				Engine.guiClick = argument;
				Frame();
				break;
			case "type":
				Engine.typed = argument;
				Frame();
				break;
			case "show":
				foreach (GameObject g in Engine.objects.Where(g => !g.transform.parent && g.activeInHierarchy).ToList()) Show(g.transform, "");
				foreach (string item in Engine.gui) Console.WriteLine(item);
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return !Engine.quit;
	}

	static void Frame() {
		if (!Engine.quit) Engine.Frame();
	}

	static bool Key(string name, out KeyCode key) {
		if (Enum.TryParse(name, out key)) return true;
		Console.WriteLine("unknown key: " + name);
		return false;
	}

	// Where names repeat, the active object is the one meant.
	static bool Find(string name, out GameObject target) {
		target = Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		if (!target) Console.WriteLine("no active object: " + name);
		return target;
	}

	// The centre of the object's collider, seen through its sprite camera or else the first camera.
	static Vector3 ScreenPoint(GameObject target) {
		BoxCollider box = target.GetComponent<BoxCollider>();
		fgSpriteBase sprite = target.GetComponent<fgSpriteBase>();
		Camera camera = sprite && sprite.SpriteCamera ? sprite.SpriteCamera : Engine.objects.Select(g => g.GetComponent<Camera>()).First(c => c);
		return camera.WorldToScreenPoint(box ? target.transform.TransformPoint(box.center) : target.transform.position);
	}

	static void Show(Transform t, string indent) {
		string line = indent + t.gameObject.name + " " + t.position;
		fgSpriteTextMesh text = t.GetComponent<fgSpriteTextMesh>();
		fgSpriteMesh sprite = t.GetComponent<fgSpriteMesh>();
		if (text) line += " \"" + text.Text + "\"";
		if (sprite) line += " sprite " + sprite.Sprite;
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), indent + "  ");
		}
	}
}
