// Stand-in for the Unity engine's input, settings, application, scene, sound and UI parts
// (UnityEngine, UnityEngine.SceneManagement, UnityEngine.UI), which can't be had here.
// The host sets the input and builds each scene when sceneLoaded is raised.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum KeyCode { Space, Escape, R, X, Mouse0 }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		// Set by the host: where the finger is (null while it is up), the keys held, the mouse.
		public static Vector2? finger;
		public static HashSet<KeyCode> held = new HashSet<KeyCode> ();
		public static Vector3 mousePosition;
		static Touch? touch;
		static HashSet<KeyCode> down = new HashSet<KeyCode> (), wasDown = new HashSet<KeyCode> ();

		public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
		public static int touchCount => touch.HasValue ? 1 : 0;
		public static bool GetKey (KeyCode key) => down.Contains (key);
		public static bool GetKeyDown (KeyCode key) => down.Contains (key) && !wasDown.Contains (key);
		public static bool GetKeyUp (KeyCode key) => !down.Contains (key) && wasDown.Contains (key);

		internal static void Step ()
		{
			wasDown = down;
			down = new HashSet<KeyCode> (held);
			bool wasOn = touch.HasValue && touch.Value.phase != TouchPhase.Ended;
			if (finger.HasValue)
				touch = new Touch { position = finger.Value, phase = !wasOn ? TouchPhase.Began : touch.Value.position.x == finger.Value.x && touch.Value.position.y == finger.Value.y ? TouchPhase.Stationary : TouchPhase.Moved };
			else
				touch = wasOn ? new Touch { position = touch.Value.position, phase = TouchPhase.Ended } : null;
		}
	}

	// Integers kept in a plain text file in the working directory, one "key=value" a line.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;
		static Dictionary<string, int> All => prefs ??= File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1])) : new Dictionary<string, int> ();

		public static int GetInt (string key) => All.TryGetValue (key, out int value) ? value : 0;
		public static void SetInt (string key, int value)
		{
			All[key] = value;
			File.WriteAllLines (file, All.Select (p => p.Key + "=" + p.Value));
		}
		public static void DeleteAll ()
		{
			prefs = new Dictionary<string, int> ();
			File.Delete (file);
		}
	}

	public static class Application
	{
		public static event Action quitting;
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL: " + url);
		public static void Quit () => quitting?.Invoke ();
	}

	// No sound device: sources keep their settings and play nothing.
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public void Play () { }
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public int fontSize = 16;
		public Transform rectTransform => transform;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static Scene active;
		// Raised once the old scene has ended; the host builds the new one on it.
		public static event Action<Scene> sceneLoaded;
		public static Scene GetActiveScene () => active;
		public static void LoadScene (string sceneName)
		{
			Engine.Clear ();
			active = new Scene { name = sceneName };
			sceneLoaded?.Invoke (active);
		}
	}
}

namespace UnityEngine.Rendering { }
