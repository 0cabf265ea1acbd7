// Stand-in for the Unity engine (UnityEngine), which is not to be had here and is not rebuilt:
// objects, components, messages, coroutines and the frame loop, with only the members that the
// project's scripts call. EngineLoop is the host's part: it steps frames and unloads a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		public string name;

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator == (Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return other is Object o && this == o;
		}

		public override int GetHashCode () {
			return base.GetHashCode ();
		}

		/// <summary>
		/// Destroys at once, OnDestroy included, whereas Unity marks the object and destroys it at
		/// the end of the frame.
		/// </summary>
		public static void Destroy (Object obj) {
			if (obj is null || obj.destroyed) {
				return;
			}
			if (obj is GameObject gameObject) {
				foreach (Component component in gameObject.components.ToArray ()) {
					Destroy (component);
				}
				EngineLoop.objects.Remove (gameObject);
			}
			else {
				Component component = (Component)obj;
				component.gameObject.components.Remove (component);
				EngineLoop.coroutines.RemoveAll (routine => routine.owner == component);
				if (component.awoken) {
					EngineLoop.Send (component, "OnDestroy");
				}
			}
			obj.destroyed = true;
		}

		/// <summary>
		/// Copies the object and each of its components field by field; the copy gets Awake when it
		/// is active.
		/// </summary>
		public static GameObject Instantiate (GameObject original) {
			GameObject copy = new GameObject (original.name + "(Clone)");
			copy.SetActive (false);
			copy.tag = original.tag;
			copy.components.Clear ();
			foreach (Component component in original.components) {
				// Copies every field, private ones too, and shares any referenced list or array
				// with the original; Unity copies only serialized fields and gives serialized
				// lists and arrays their own copies.
				Component clone = (Component)component.MemberwiseClone ();
				clone.gameObject = copy;
				clone.awoken = clone.started = false;
				copy.components.Add (clone);
			}
			copy.transform = copy.GetComponent<Transform> ();
			copy.SetActive (original.activeSelf);
			return copy;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		private bool active = true;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			EngineLoop.objects.Add (this);
			transform = AddComponent<Transform> ();
		}

		public Transform transform { get; internal set; }

		public bool activeSelf {
			get { return active; }
		}

		/// <summary>Components that have not had Awake get it when the object is activated.</summary>
		public void SetActive (bool value) {
			if (active == value || destroyed) {
				return;
			}
			active = value;
			// No OnEnable or OnDisable is sent here, nor when a Behaviour's enabled changes,
			// unlike Unity.
			if (value) {
				foreach (Component component in components.ToArray ()) {
					EngineLoop.Awake (component);
				}
			}
			else {
				EngineLoop.coroutines.RemoveAll (routine => routine.owner.gameObject == this);
			}
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (active) {
				EngineLoop.Awake (component);
			}
			return component;
		}

		public T GetComponent<T> () {
			foreach (Component component in components) {
				if (component is T found) {
					return found;
				}
			}
			return default (T);
		}
	}

	public class Component : Object {
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		/// <summary>
		/// An undefined tag just compares unequal here, whereas Unity throws for it.
		/// </summary>
		public bool CompareTag (string tag) {
			return gameObject.tag == tag;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		/// <summary>Runs the routine to its first yield at once, then one step a frame.</summary>
		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine coroutine = new Coroutine (this, routine);
			if (routine.MoveNext ()) {
				EngineLoop.coroutines.Add (coroutine);
			}
			return coroutine;
		}

		public void StopCoroutine (Coroutine coroutine) {
			EngineLoop.coroutines.Remove (coroutine);
		}
	}

	/// <summary>Without parents, a local position is the position.</summary>
	public class Transform : Component {
		public Vector3 position, eulerAngles;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Vector3 localPosition {
			get { return position; }
			set { position = value; }
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}
	}

	/// <summary>
	/// The host's part: Step advances one frame, DestroyAll unloads the scene.
	/// </summary>
	public static class EngineLoop {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)> ();

		internal static void Awake (Component component) {
			if (!component.awoken) {
				component.awoken = true;
				Send (component, "Awake");
			}
		}

		/// <summary>Calls a message by name, private ones included, as Unity does.</summary>
		internal static void Send (Component component, string message, object argument = null) {
			if (!(component is MonoBehaviour)) {
				return;
			}
			MethodInfo method;
			if (!methods.TryGetValue ((component.GetType (), message), out method)) {
				for (Type type = component.GetType (); method == null && type != typeof (MonoBehaviour); type = type.BaseType) {
					method = type.GetMethod (message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				methods[(component.GetType (), message)] = method;
			}
			if (method != null) {
				method.Invoke (component, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new [] { argument }, null);
			}
		}

		private static bool Runs (Component component) {
			return !component.destroyed && component.gameObject.activeSelf && !(component is Behaviour behaviour && !behaviour.enabled);
		}

		private static List<Component> Components () {
			return objects.SelectMany (gameObject => gameObject.components).ToList ();
		}

		public static void Step (float deltaTime) {
			Time.deltaTime = Time.fixedDeltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (Component component in Components ()) {
				if (Runs (component) && !component.started) {
					component.started = true;
					Send (component, "Start");
				}
			}
			foreach (Component component in Components ()) {
				if (Runs (component) && component.started) {
					Send (component, "FixedUpdate");
				}
			}
			foreach (Rigidbody2D body in Components ().OfType<Rigidbody2D> ()) {
				if (body.gameObject.activeSelf) {
					body.position += body.velocity * deltaTime;
				}
			}
			SendTriggers ();
			foreach (Component component in Components ()) {
				if (Runs (component) && component.started) {
					Send (component, "Update");
				}
			}
			foreach (Coroutine coroutine in coroutines.ToArray ()) {
				// Whatever the routine yields, it resumes on the next Step; Unity waits as the
				// yielded instruction says, such as a nested Coroutine until it ends.
				if (coroutines.Contains (coroutine) && !coroutine.routine.MoveNext ()) {
					coroutines.Remove (coroutine);
				}
			}
		}

		/// <summary>OnTriggerEnter2D goes to both objects when two colliders begin to overlap.</summary>
		private static void SendTriggers () {
			// Any two circle colliders on different objects trigger, without the Rigidbody2D or
			// trigger flag that Unity needs, and no exit or stay message is sent.
			List<CircleCollider2D> colliders = Components ().OfType<CircleCollider2D> ().Where (Runs).ToList ();
			HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)> ();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					CircleCollider2D a = colliders[i], b = colliders[j];
					Vector2 distance = a.transform.position - b.transform.position;
					if (a.gameObject == b.gameObject || distance.SqrMagnitude () > (a.radius + b.radius) * (a.radius + b.radius)) {
						continue;
					}
					now.Add ((a, b));
					if (!touching.Contains ((a, b))) {
						foreach (Component component in a.gameObject.components.ToArray ()) {
							Send (component, "OnTriggerEnter2D", b);
						}
						foreach (Component component in b.gameObject.components.ToArray ()) {
							Send (component, "OnTriggerEnter2D", a);
						}
					}
				}
			}
			touching = now;
		}

		public static void DestroyAll () {
			foreach (GameObject gameObject in objects.ToArray ()) {
				Object.Destroy (gameObject);
			}
			coroutines.Clear ();
			touching.Clear ();
		}
	}
}
