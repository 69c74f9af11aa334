// Plain stand-in for the Unity 4 engine, not Unity's code: the scene objects and components that the game's
// scripts and the example use, kept in Engine.scene. Nothing is rendered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// A destroyed object compares equal to null, as in Unity.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Destroys a game object with its children, or a component, at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.doomed.Add(obj);
		}

		/// <summary>
		/// A copy of a game object with its children and components in the running level; the copies
		/// awake once the whole copy is made.
		/// </summary>
		public static Object Instantiate(Object original) {
			var made = new List<Component>();
			var copy = Clone((GameObject)original, null, made);
			foreach (var component in made) {
				Engine.Send(component, "Awake");
			}
			return copy;
		}

		private static GameObject Clone(GameObject original, Transform parent, List<Component> made) {
			var copy = new GameObject(original.name);
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.SetActive(original.activeSelf);
			foreach (var component in original.components.Where(c => !(c is Transform))) {
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				made.Add(clone);
			}
			foreach (Transform child in original.transform) {
				Clone(child.gameObject, copy.transform, made);
			}
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Component {
			return Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// Awakes the new component at once, except while a level is being built.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			if (!Engine.loading) {
				Engine.Send(component, "Awake");
			}
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return (T)components.Find(c => c is T);
		}

		public Component GetComponent(string type) {
			return components.Find(c => c.GetType().Name == type);
		}

		public T GetComponentInChildren<T>() where T : Component {
			var found = GetComponent<T>();
			foreach (Transform child in transform) {
				if (found == null) {
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		/// <summary>
		/// The first active object of the running level with that name.
		/// </summary>
		public static GameObject Find(string name) {
			return Engine.scene.Find(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>() where T : Component {
			return gameObject.GetComponentInChildren<T>();
		}
	}

	/// <summary>
	/// Engine.Send calls its scripts' Awake, Start, Update, LateUpdate and OnGUI.
	/// </summary>
	public class MonoBehaviour : Component {
		internal bool started;
	}

	/// <summary>
	/// Position under a parent without its rotation or scale; LookAt turns only the up axis, which is kept.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 up = Vector3.up;

		public Vector3 position {
			get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Setting it keeps the world position, as in Unity.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				var world = position;
				if (parentTransform is not null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value is not null) {
					value.children.Add(this);
				}
				position = world;
			}
		}

		public Transform Find(string name) {
			return children.Find(child => child.name == name);
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			var forward = (worldPosition - position).normalized;
			up = (worldUp - forward * Vector3.Dot(worldUp, forward)).normalized;
		}
	}

	/// <summary>
	/// An orthographic camera over the host's Screen.
	/// </summary>
	public class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main {
			get { return FindObjectOfType<Camera>(); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float unitsPerPixel = orthographicSize * 2 / Screen.height;
			return transform.position + new Vector3((position.x - Screen.width * 0.5f) * unitsPerPixel, (position.y - Screen.height * 0.5f) * unitsPerPixel, position.z);
		}
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color;
	}
}
