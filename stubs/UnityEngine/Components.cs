/*
 * Stand-in for the game engine's scripting API (namespace UnityEngine): the components and assets
 * that the scripts use. They keep what is set on them; nothing is drawn, and a sound that plays
 * prints "sound NAME". Orthographic cameras map screen and world points, and Physics.Raycast hits
 * the nearest box collider under the ray.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class Camera : Component {
		public bool orthographic = true;
		public float orthographicSize = 5, fov = 60;
		public bool isOrthoGraphic { get { return orthographic; } }
		float Width { get { return 2 * orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 local = new Vector3((p.x / Screen.width - 0.5f) * Width, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / Width + 0.5f) * Screen.width, (l.y / (2 * orthographicSize) + 0.5f) * Screen.height, l.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward); }
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	public sealed class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;

		internal Vector3 Min { get { return transform.TransformPoint(center) - Extents; } }
		internal Vector3 Max { get { return transform.TransformPoint(center) + Extents; } }
		Vector3 Extents {
			get {
				Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}
	}

	public sealed class Rigidbody : Component {
		public Vector3 velocity;
	}

	public sealed class Collision {
		public GameObject gameObject { get; private set; }
		internal Collision(GameObject other) { gameObject = other; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
			hitInfo = new RaycastHit();
			foreach (BoxCollider c in Engine.Active<BoxCollider>()) {
				Vector3 min = c.Min, max = c.Max;
				float near = 0, far = maxDistance;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(min, axis), hi = Axis(max, axis);
					if (d == 0) {
						if (o < lo || o > hi) far = -1;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) {
					maxDistance = near;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		internal static bool Overlap(BoxCollider a, BoxCollider b) {
			Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
			return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;
		}
	}

	public class Renderer : Component {
		Material _material;
		public Material material {
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class Material : Object {
		public Color color = new Color(1, 1, 1, 1);
		public Vector2 mainTextureOffset;
		public void SetColor(string propertyName, Color value) { color = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
	}

	public sealed class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh {
			get { return sharedMesh ? sharedMesh : sharedMesh = new Mesh(); }
			set { sharedMesh = value; }
		}
	}

	// Arrays are copied when set, as the engine copies them into the mesh.
	public sealed class Mesh : Object {
		Vector3[] _vertices;
		int[] _triangles;
		Vector2[] _uv;
		Color[] _colors;
		public Vector3[] vertices { get { return _vertices; } set { _vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return _triangles; } set { _triangles = (int[])value.Clone(); } }
		public Vector2[] uv { get { return _uv; } set { _uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return _colors; } set { _colors = (Color[])value.Clone(); } }
		public void Clear() { _vertices = null; _triangles = null; _uv = null; _colors = null; }
	}

	public sealed class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Animator : Component {
		public string state;
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void Play(string stateName) { state = stateName; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		float _volume = 1;
		public bool isPlaying { get; private set; }

		public float volume {
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0, 1); }
		}

		public void Play() {
			isPlaying = true;
			if (clip) Console.WriteLine("sound " + clip.name);
		}

		public void Stop() { isPlaying = false; }
	}
}
