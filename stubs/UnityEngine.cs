// Stand-in for the Unity engine (UnityEngine), which does not run here: only the members that src/
// calls, and Engine, which plays the frames, holds the levels and records what is played and opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public string name { get; set; }

		/// <summary>
		/// Copies the whole tree of original: references inside the tree point at the copies.
		/// </summary>
		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(source, null, copies);
			foreach (var pair in copies) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					// Only public fields are carried over, and an array is shared with the
					// original rather than copied. Unity also copies serialized private fields and
					// arrays, and runs Awake on the copies, which this stub never does.
					foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
						object value = field.GetValue(pair.Key);
						if (value is IList && !(value is Array)) {
							IList list = (IList)Activator.CreateInstance(value.GetType());
							foreach (object item in (IList)value) {
								list.Add(CopyOf(item, copies));
							}
							value = list;
						}
						field.SetValue(pair.Value, CopyOf(value, copies));
					}
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = source.transform.position;
			return (Object)copies[original];
		}

		static object CopyOf(object value, Dictionary<object, object> copies) {
			return value != null && copies.ContainsKey(value) ? copies[value] : value;
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> copies) {
			GameObject copy = new GameObject(source.name);
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.components) {
				copies[component] = copy.Add(component.GetType());
			}
			foreach (Transform child in source.transform.children) {
				Copy(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		/// <summary>
		/// Removes o and its children at the end of the frame.
		/// </summary>
		public static void Destroy(Object o) {
			// Only a GameObject can be destroyed here; a Component throws InvalidCastException,
			// whereas Unity removes just that component.
			Engine.doomed.Add((GameObject)o);
		}

		public static T[] FindObjectsOfType<T>() {
			return Engine.components.Where(Engine.IsLive).OfType<T>().ToArray();
		}

		public static bool operator ==(Object a, Object b) {
			bool aGone = (object)a == null || a.destroyed;
			bool bGone = (object)b == null || b.destroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool template;
		bool active = true;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }

		internal bool prefab {
			get { return template || (transform.parent != null && transform.parent.gameObject.prefab); }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public T AddComponent<T>() where T : Component {
			return (T)Add(typeof(T));
		}

		internal Component Add(Type type) {
			// Unity runs Awake when a component is added; this stub calls only Start and Update,
			// from Engine.Frame.
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			// The Transform is not in the component list, so GetComponent<Transform>() gives null
			// here, unlike Unity.
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Calls methodName, with value where it takes an argument, on each component of an active object.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			// A name that no component has is silently skipped; Unity's SendMessage logs an error
			// when it finds no receiver.
			if (activeInHierarchy) {
				foreach (Component component in components.ToArray()) {
					Engine.Call(component, methodName, value);
				}
			}
		}
	}

	public class Component : Object {
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			// World position is the parent's position plus the local one; unlike Unity, scale and
			// rotation play no part.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			// Unlike Unity, t is not clamped to 0..1.
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color from, Color to, float t) {
			// Unlike Unity, t is not clamped to 0..1.
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}

		public override string ToString() {
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public class Mathf {
		public static int Abs(int value) {
			return Math.Abs(value);
		}

		public static int Min(int a, int b) {
			return Math.Min(a, b);
		}
	}

	public class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// The top value is excluded.
		/// </summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public class Time {
		public static float deltaTime {
			// Fixed at 1/30 s, where Unity measures each frame's real duration.
			get { return 1f / 30; }
		}
	}

	public class AudioClip : Object {
	}

	/// <summary>
	/// No sound device here: what plays is recorded in Engine.Sounds.
	/// </summary>
	public class AudioSource : Component {
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			Engine.Sounds.Add(clip.name);
		}
	}

	public class Camera : Component {
		public static Camera main {
			// Any live camera qualifies; Unity's Camera.main requires the "MainCamera" tag.
			get { return FindObjectsOfType<Camera>().FirstOrDefault(); }
		}

		public static Camera mainCamera {
			get { return main; }
		}
	}

	public class Application {
		/// <summary>
		/// Destroys every object, then builds the level registered in Engine.Levels.
		/// </summary>
		public static void LoadLevel(int index) {
			foreach (GameObject o in Engine.objects.ToArray()) {
				Engine.Remove(o);
			}
			Engine.Levels[index]();
		}

		/// <summary>
		/// No browser here: the address is recorded in Engine.OpenedUrl.
		/// </summary>
		public static void OpenURL(string url) {
			Engine.OpenedUrl = url;
		}
	}

	/// <summary>
	/// The engine's part that no script shows: the frames, the prefabs, the levels.
	/// </summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
		public static readonly List<string> Sounds = new List<string>();
		public static string OpenedUrl;

		/// <summary>
		/// Makes o, with its children, a template: never started, updated or found, only copied.
		/// </summary>
		public static GameObject Prefab(GameObject o) {
			o.template = true;
			return o;
		}

		/// <summary>
		/// One frame: Start for every live component not started yet, in creation order, then Update,
		/// then the tweens, then the destroys.
		/// </summary>
		public static void Frame() {
			for (int i = 0; i < components.Count; i++) {
				Component component = components[i];
				if (!component.started && IsLive(component)) {
					component.started = true;
					Call(component, "Start", null);
				}
			}
			foreach (Component component in components.ToArray()) {
				if (component.started && IsLive(component)) {
					Call(component, "Update", null);
				}
			}
			Holoville.HOTween.HOTween.Step(Time.deltaTime);
			foreach (GameObject o in doomed.ToArray()) {
				Remove(o);
			}
			doomed.Clear();
		}

		internal static bool IsLive(Component component) {
			return !component.destroyed && !component.gameObject.prefab && component.gameObject.activeInHierarchy;
		}

		internal static void Remove(GameObject o) {
			foreach (Transform child in o.transform.children.ToArray()) {
				Remove(child.gameObject);
			}
			if (o.transform.parent != null) {
				o.transform.parent.children.Remove(o.transform);
			}
			o.destroyed = true;
			o.transform.destroyed = true;
			o.components.ForEach(c => c.destroyed = true);
			components.RemoveAll(c => ReferenceEquals(c.gameObject, o));
			objects.Remove(o);
		}

		/// <summary>
		/// Calls the most derived method of that name, private or inherited, with value where it takes one.
		/// </summary>
		internal static void Call(Component component, string name, object value) {
			var key = (component.GetType(), name);
			if (!methods.ContainsKey(key)) {
				MethodInfo found = null;
				for (Type type = key.Item1; type != null && found == null; type = type.BaseType) {
					found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[key] = found;
			}
			MethodInfo method = methods[key];
			if (method != null) {
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 1 ? new[] { value } : null, null);
			}
		}
	}
}
