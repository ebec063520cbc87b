/*
 * Stand-in for the game engine's scripting API (namespace UnityEngine): the object model. Game
 * objects keep their components, name, tag and active state; transforms form a hierarchy with local
 * and world position, rotation and scale; a destroyed object tests false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class HideInInspector : Attribute { }

	public class Object {
		[NonSerialized] internal bool destroyed;
		public string name { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Only a GameObject can be copied here, and any other Object fails the cast, unlike Unity,
		/// whose Instantiate also clones components and other objects.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Copy((GameObject)original); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = (Transform)Attach(typeof(Transform));
			Engine.objects.Add(this);
		}

		// A prefab's tree is never active: it only serves as the original of Instantiate.
		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent ? transform.parent.gameObject.activeInHierarchy : !prefab); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		internal Component Attach(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(c => r.type.IsInstanceOfType(c))) Attach(r.type);
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component {
			T component = (T)Attach(typeof(T));
			Engine.Refresh(this);
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		// Inactive children and what lies under them are left out.
		public T[] GetComponentsInChildren<T>() where T : Component {
			IEnumerable<T> found = components.OfType<T>();
			foreach (Transform child in transform.children) {
				if (child.gameObject.activeSelf) found = found.Concat(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class MonoBehaviour : Component {
		[NonSerialized] internal bool awoken, live, started;

		/// <summary>
		/// Returns nothing, unlike Unity, which returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		public bool isActiveAndEnabled { get { return live; } }
		/// <summary>
		/// The time argument is passed nowhere, so the delay is dropped, unlike Unity, which calls
		/// the method after time seconds.
		/// </summary>
		public void Invoke(string methodName, float time) { Engine.Send(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component {
		[NonSerialized] Transform _parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				Link(value);
				position = p;
				rotation = r;
				localScale = value ? new Vector3(s.x / value.lossyScale.x, s.y / value.lossyScale.y, s.z / value.lossyScale.z) : s;
				Engine.Refresh(gameObject);
			}
		}

		internal void Link(Transform newParent) {
			if (_parent) _parent.children.Remove(this);
			_parent = newParent;
			if (newParent) newParent.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position {
			get { return _parent ? _parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = _parent ? _parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return _parent ? _parent.rotation * localRotation : localRotation; }
			set { localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value; }
		}

		public Vector3 lossyScale { get { return _parent ? Vector3.Scale(_parent.lossyScale, localScale) : localScale; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}
}
