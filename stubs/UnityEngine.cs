// Stand-in for the Unity engine (UnityEngine), which can't be had here: objects, components,
// the frame loop, coroutines, Instantiate and Destroy, box colliders with their casts and triggers.
// Only what the scripts call, plus Engine, through which the host runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal object Copy () => MemberwiseClone ();
		public static implicit operator bool (Object o) => o is not null && !o.destroyed && (o is not Component c || c.gameObject);
		/// <summary>
		/// The rotation argument is ignored in this stub and the copy keeps the original's values,
		/// unlike Unity, which applies the given rotation to the new object.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone (original, position);
		// Takes effect at the end of the frame.
		public static void Destroy (Object obj) => Engine.doomed.Add ((GameObject)obj);
		public static T[] FindObjectsOfType<T> () => Engine.live.SelectMany (g => g.components.OfType<T> ()).ToArray ();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.live.Add (this);
		}
		public T AddComponent<T> () where T : Component, new ()
		{
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public static GameObject Find (string name) => Engine.live.Find (g => g.name == name);
		public static GameObject FindWithTag (string tag) => Engine.live.Find (g => g.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	// Translation only: the world position is the parent's plus localPosition.
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 position
		{
			get => parentTransform ? parentTransform.position + localPosition : localPosition;
			set => localPosition = parentTransform ? value - parentTransform.position : value;
		}
		// Keeps the world position, as Unity does.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}
		public Transform GetChild (int index) => children[index];
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool startCalled;
		public void StartCoroutine (string methodName) => Engine.StartCoroutine (this, (IEnumerator)Engine.Call (this, methodName));
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class Sprite : Object { }
	public class Shader : Object { }
	public class Material { public Shader shader; }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Vector2 size;
		public int sortingOrder;
		public Material sharedMaterial = new Material ();
		bool ownMaterial;
		// Like Unity, the first read gives this renderer a material of its own.
		public Material material
		{
			get
			{
				if (!ownMaterial) sharedMaterial = new Material { shader = sharedMaterial.shader };
				ownMaterial = true;
				return sharedMaterial;
			}
		}
	}

	// Does what Unity's Animator does for a sprite animation: steps the renderer through its frames.
	public class Animator : MonoBehaviour
	{
		public Sprite[] frames;
		public float frameTime = 0.05f;
		float time;

		void Update ()
		{
			time += Time.deltaTime;
			GetComponent<SpriteRenderer> ().sprite = frames[Math.Min ((int)(time / frameTime), frames.Length - 1)];
		}
	}

	// Orthographic: the 540 x 960 screen spans 13.5 x 24 units around the camera.
	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> ();
		public Vector3 ScreenToWorldPoint (Vector3 p) => transform.position + new Vector3 (p.x / 540 * 13.5f - 6.75f, p.y / 960 * 24 - 12);
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);
		public Vector2 offset;

		// Whether the segment a-b, widened by half on each side, touches this box.
		internal bool Touches (Vector2 a, Vector2 b, Vector2 half)
		{
			Vector2 centre = (Vector2)transform.position + offset;
			float enter = 0, leave = 1;
			for (int k = 0; k < 2; k++)
			{
				float low = centre[k] - size[k] / 2 - half[k], high = centre[k] + size[k] / 2 + half[k], d = b[k] - a[k];
				if (d == 0)
				{
					if (a[k] < low || a[k] > high) return false;
					continue;
				}
				float u = (low - a[k]) / d, v = (high - a[k]) / d;
				enter = Math.Max (enter, Math.Min (u, v));
				leave = Math.Min (leave, Math.Max (u, v));
			}
			return enter <= leave;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool (RaycastHit2D hit) => hit.collider != null;
	}

	public static class LayerMask
	{
		public static int NameToLayer (string name) => name switch { "Default" => 0, "Level" => 8, "Side" => 9, _ => -1 };
	}

	// A cast sweeps its shape along the segment; a circle is taken as the square around it.
	public static class Physics2D
	{
		/// <summary>
		/// This stub returns the first enabled collider in scene order whose swept shape touches,
		/// unlike Unity, which returns the hit closest to the origin; the hit also carries only the
		/// collider, with no point, normal or distance.
		/// </summary>
		static RaycastHit2D Cast (Vector2 a, Vector2 b, Vector2 half, int layerMask) =>
			new RaycastHit2D { collider = Engine.Colliders ().FirstOrDefault (c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Touches (a, b, half)) };
		public static RaycastHit2D CircleCast (Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) => Cast (origin, origin + direction * distance, new Vector2 (radius, radius), layerMask);
		/// <summary>
		/// The angle argument is ignored in this stub and the box always stays axis-aligned, unlike
		/// Unity, which rotates the box by that angle before casting.
		/// </summary>
		public static RaycastHit2D BoxCast (Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) => Cast (origin, origin + direction * distance, size * 0.5f, layerMask);
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask) => Cast (origin, origin + direction * distance, Vector2.zero, layerMask);
		public static RaycastHit2D Linecast (Vector2 start, Vector2 end, int layerMask) => Cast (start, end, Vector2.zero, layerMask);
	}

	// The host's side of the engine: the scene's objects and one frame of the loop.
	public static class Engine
	{
		internal static List<GameObject> live = new List<GameObject> ();
		internal static HashSet<GameObject> doomed = new HashSet<GameObject> ();
		static List<(MonoBehaviour owner, IEnumerator routine, float wake, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)> ();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();
		static int frame;

		// Takes an object and its children out of the scene, to be cloned by Instantiate.
		public static void Prefab (GameObject root)
		{
			foreach (GameObject g in Hierarchy (root)) live.Remove (g);
		}

		// Ends every object and coroutine of the scene.
		public static void Clear ()
		{
			foreach (GameObject g in live) g.destroyed = true;
			live.Clear ();
			doomed.Clear ();
			routines.Clear ();
			touching.Clear ();
		}

		public static void Frame ()
		{
			frame++;
			Input.Step ();
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour> ();
			// Start is called here even on behaviours whose enabled is false, unlike Unity, which
			// waits until a script is enabled before calling its Start.
			foreach (MonoBehaviour b in behaviours.Where (b => !b.startCalled))
			{
				b.startCalled = true;
				Call (b, "Start");
			}
			Triggers ();
			foreach (MonoBehaviour b in behaviours.Where (b => b && b.enabled)) Call (b, "Update");
			foreach (var r in routines.ToArray ())
			{
				if (!routines.Contains (r) || r.frame == frame || Time.time < r.wake) continue;
				routines.Remove (r);
				StartCoroutine (r.owner, r.routine);
			}
			foreach (GameObject g in doomed.ToArray ())
			{
				g.transform.parent?.children.Remove (g.transform);
				foreach (GameObject part in Hierarchy (g))
				{
					part.destroyed = true;
					live.Remove (part);
				}
			}
			doomed.Clear ();
			routines.RemoveAll (r => !r.owner);
			Time.time += Time.deltaTime;
		}

		// Sends OnTriggerEnter2D to both objects when two colliders, one of them a trigger, begin to overlap.
		static void Triggers ()
		{
			BoxCollider2D[] colliders = Colliders ().ToArray ();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)> ();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					BoxCollider2D a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.Touches (b.transform.position + (Vector3)b.offset, b.transform.position + (Vector3)b.offset, b.size * 0.5f)) continue;
					now.Add ((a, b));
					if (touching.Contains ((a, b)) || doomed.Contains (a.gameObject) || doomed.Contains (b.gameObject)) continue;
					// Only the enter message exists in this stub, unlike Unity, which also sends
					// OnTriggerStay2D while the colliders overlap and OnTriggerExit2D when they
					// part; the pair is still recorded in now, so a later frame does not repeat
					// the enter.
					foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour> ().ToArray ()) Call (m, "OnTriggerEnter2D", b);
					foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour> ().ToArray ()) Call (m, "OnTriggerEnter2D", a);
				}
			touching = now;
		}

		internal static IEnumerable<BoxCollider2D> Colliders () => Object.FindObjectsOfType<BoxCollider2D> ().Where (c => c.enabled);

		internal static object Call (MonoBehaviour b, string method, params object[] args) =>
			b ? b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, args.Length > 0 ? args : null) : null;

		// Runs the coroutine to its next yield, then waits for what it yields: WaitForSeconds in
		// scaled time, anything else until the next frame.
		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ())
				routines.Add ((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0), frame));
		}

		static IEnumerable<GameObject> Hierarchy (GameObject root) =>
			new[] { root }.Concat (root.transform.children.ToArray ().SelectMany (c => Hierarchy (c.gameObject)));

		// Copies the whole hierarchy and points every reference inside the copy at the copy's own parts.
		internal static T Clone<T> (T original, Vector3 position) where T : Object
		{
			GameObject root = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<object, object> copies = new Dictionary<object, object> ();
			List<GameObject> made = new List<GameObject> ();
			foreach (GameObject g in Hierarchy (root))
			{
				GameObject copy = (GameObject)g.Copy ();
				copies[g] = copy;
				made.Add (copy);
				foreach (Component c in g.components) copies[c] = c.Copy ();
			}
			foreach (object copy in copies.Values.ToArray ())
				for (Type t = copy.GetType (); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (copy, Repoint (f.GetValue (copy), copies));
			Transform top = ((GameObject)copies[root]).transform;
			top.parent = null;
			top.localPosition = position;
			live.AddRange (made);
			return (T)copies[original];
		}

		static object Repoint (object value, Dictionary<object, object> copies)
		{
			if (value is Object o) return copies.TryGetValue (o, out object copy) ? copy : o;
			if (value is Array array && typeof (Object).IsAssignableFrom (array.GetType ().GetElementType ()))
			{
				Array copy = (Array)array.Clone ();
				for (int i = 0; i < copy.Length; i++) copy.SetValue (Repoint (copy.GetValue (i), copies), i);
				return copy;
			}
			if (value is IList list && value.GetType ().IsGenericType && typeof (Object).IsAssignableFrom (value.GetType ().GetGenericArguments ()[0]))
			{
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) copy.Add (Repoint (item, copies));
				return copy;
			}
			return value;
		}
	}
}
