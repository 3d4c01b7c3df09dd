// A plain stand-in for the Unity engine, which can't be had here: only the members that the scripts
// call, and in Player the player's part (Awake, Main, Start, then frames of Update and coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		public static List<GameObject> all = new List<GameObject>();
		public string name;
		public bool activeSelf = true;
		public Transform transform;
		public List<Component> components = new List<Component>();

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			all.Add(this);
			transform = (Transform) AddComponent(typeof(Transform));
			foreach(Type t in types) AddComponent(t);
		}

		public Component AddComponent(Type t)
		{
			Component c = (Component) Activator.CreateInstance(t);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public static GameObject Find(string name) { return all.Find(g => g.activeInHierarchy && g.name == name); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }
		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public void SetActive(bool value) { activeSelf = value; }

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach(Component c in components.ToArray())
			{
				MethodInfo m = c.GetType().GetMethod(methodName);
				if(m == null) continue;
				received = true;
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
				if(r is IEnumerator e) Player.StartCoroutine(e);
			}
			// A missing receiver is only printed here, unlike Unity, which by default logs it as
			// an error.
			if(!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform Find(string name) { return GameObject.all.Find(g => g.transform.parent == this && g.name == name)?.transform; }
	}

	public class TextMesh : Component { public string text = ""; }
	public class Texture { public byte[] data; }
	public class Material { public Vector2 mainTextureOffset; public Texture mainTexture; }
	public class Renderer : Component { public bool enabled = true; public Material material = new Material(); }
	public class AudioSource : Component { public float volume = 1; }

	public class Animation : Component
	{
		public string clip;
		public void Play(string animation) { clip = animation; }
		public void CrossFade(string animation, float fadeLength) { clip = animation; }
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Reads the address at once; a coroutine that yields it goes on in the next frame.
	public class WWW
	{
		public Texture texture;
		public string error;

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				byte[] data = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : new HttpClient().GetByteArrayAsync(uri).Result;
				texture = new Texture { data = data };
			}
			catch(Exception e) { error = e.Message; }
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public static class Mathf { public static int RoundToInt(float f) { return (int) Math.Round(f); } }
	public static class Random { public static float value { get { return System.Random.Shared.NextSingle(); } } }
	public static class Debug { public static void Log(object message) { Console.WriteLine(message); } }

	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static int frameCount;
		/// <summary>
		/// Every frame lasts exactly 0.02 s here, so time is frameCount times 0.02, unlike Unity,
		/// where deltaTime is the measured frame time.
		/// </summary>
		public static float time { get { return frameCount * deltaTime; } }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static List<KeyCode> keysUp = new List<KeyCode>();
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public static class Application
	{
		public static bool isEditor = false;
		public static string persistentDataPath;
		public static string version = "1.0";
		public static bool quit;
		/// <summary>
		/// Quit only sets a flag here, which Program.Main and Player.Run check, unlike Unity, which
		/// closes the player.
		/// </summary>
		public static void Quit() { quit = true; }
		/// <summary>
		/// OpenURL only prints the address here, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	// The player's part: starts the scene's objects and runs its frames.
	public static class Player
	{
		static List<(IEnumerator routine, float until)> coroutines = new List<(IEnumerator, float)>();

		public static void Reset(string dataPath)
		{
			GameObject.all.Clear();
			coroutines.Clear();
			Input.keysUp.Clear();
			Time.frameCount = 0;
			Application.quit = false;
			Application.persistentDataPath = dataPath;
		}

		static void Call(string method, bool activeOnly = false)
		{
			foreach(GameObject g in GameObject.all.ToArray())
				if(!activeOnly || g.activeInHierarchy)
					foreach(Component c in g.components.ToArray())
					{
						// Only public methods without parameters are found here, whereas Unity
						// also calls private Awake, Start and Update.
						MethodInfo m = c.GetType().GetMethod(method, Type.EmptyTypes);
						object r = m?.Invoke(c, null);
						if(r is IEnumerator e) StartCoroutine(e);
					}
		}

		public static void StartScene() { Call("Awake"); Call("Main"); Call("Start"); }

		public static void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
				coroutines.Add((routine, routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time));
		}

		public static void Frame()
		{
			Time.frameCount++;
			Call("Update", true);
			Input.keysUp.Clear();
			foreach(var co in coroutines.ToArray())
			{
				if(co.until > Time.time + 0.0001f) continue;
				coroutines.Remove(co);
				StartCoroutine(co.routine);
			}
		}

		public static void Run(float seconds)
		{
			for(int i = Mathf.RoundToInt(seconds / Time.deltaTime) ; i > 0 && !Application.quit ; i--) Frame();
		}
	}
}
