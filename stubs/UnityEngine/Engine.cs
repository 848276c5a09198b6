// Plain stand-in for the Unity engine (not Unity's code): the frame loop on simulated time, scenes,
// coroutines, messages, input, the log, PlayerPrefs and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the loop: scenes are built by functions registered under their names, and
	/// each Step is one frame of FixedStep seconds of game time.
	/// </summary>
	public static class Engine
	{
		public const float FixedStep = 0.02f;
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static List<GameObject> Objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static bool building;
		internal static string pendingScene;
		static double time;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator it;
			public double resumeAt;
			public bool stopped;

			public void Next()
			{
				try
				{
					stopped = !it.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					stopped = true;
				}
				WaitForSeconds wait = it.Current as WaitForSeconds;
				resumeAt = time + (wait == null ? 0 : wait.seconds);
			}
		}

		public static void Step()
		{
			Run(null);
			if (Time.timeScale > 0)
			{
				Run("FixedUpdate");
				Physics.Simulate(FixedStep * Time.timeScale);
			}
			Input.Dispatch();
			Run("Update");
			time += FixedStep * Time.timeScale;
			foreach (Routine r in routines.ToArray())
			{
				if (!r.stopped && time >= r.resumeAt - 1e-6)
					r.Next();
			}
			routines.RemoveAll(r => r.stopped);
			if (pendingScene != null)
				Load();
		}

		static void Load()
		{
			string scene = pendingScene;
			pendingScene = null;
			routines.Clear();
			Objects = new List<GameObject>();
			Physics.touching.Clear();
			building = true;
			Scenes[scene]();
			building = false;
			foreach (GameObject g in Objects.Where(g => g.transform.parent == null).ToArray())
			{
				Awake(g);
			}
		}

		/// <summary>Start before the first call, then the message, on every active and enabled behaviour.</summary>
		static void Run(string message)
		{
			foreach (MonoBehaviour b in Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
			{
				if (!b.gameObject.activeInHierarchy || !b.enabled)
					continue;
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
				if (message != null)
					Send(b, message);
			}
		}

		/// <summary>Awake on each behaviour of the object and its children that is active and has not had it.</summary>
		internal static void Awake(GameObject g)
		{
			if (!g.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			foreach (Transform child in g.transform.children.ToArray())
			{
				Awake(child.gameObject);
			}
		}

		internal static void StopInactiveRoutines()
		{
			foreach (Routine r in routines.Where(r => !r.owner.gameObject.activeInHierarchy))
			{
				r.stopped = true;
			}
		}

		/// <summary>Sends a message to every behaviour on the object.</summary>
		public static void SendAll(GameObject g, string message, params object[] args)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
			{
				Send(b, message, args);
			}
		}

		/// <summary>Calls the method of that name, private ones too; an exception is logged and the loop goes on.</summary>
		static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m;
			if (!messages.TryGetValue((b.GetType(), message), out m))
				messages[(b.GetType(), message)] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				if (m != null)
					m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
		}
	}

	public static class Application
	{
		/// <summary>Replaces the current scene at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.pendingScene = name;
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	/// <summary>The pointer, set by the host; OnMouseUp goes to the object under it when the button went down.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool down, wasDown;
		static GameObject pressed;

		public static bool GetMouseButton(int button)
		{
			return button == 0 && down;
		}

		public static void SetMouse(Vector3 position, bool buttonDown)
		{
			mousePosition = position;
			down = buttonDown;
		}

		internal static void Dispatch()
		{
			RaycastHit hit;
			if (down && !wasDown)
				pressed = Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit) ? hit.collider.gameObject : null;
			if (!down && wasDown && pressed != null && pressed.activeInHierarchy)
				Engine.SendAll(pressed, "OnMouseUp");
			wasDown = down;
		}
	}

	/// <summary>Kept in one plain text file in the working folder, a key and its value a line.</summary>
	public static class PlayerPrefs
	{
		public const string FileName = "PlayerPrefs.txt";

		static Dictionary<string, string> Read()
		{
			if (!File.Exists(FileName))
				return new Dictionary<string, string>();
			return File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Resources
	{
		/// <summary>The text of Assets/Resources/path.txt, or null when there is none.</summary>
		public static Object Load(string path)
		{
			string file = "Assets/Resources/" + path + ".txt";
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
		}
	}
}
