// The engine player's part: builds the scene's objects that the scripts look up, starts them and
// runs frames on the commands typed one a line: wait S, key Escape, send OBJECT METHOD [ARG], show.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Creates an object with the given components and hangs it under parent, so that
	/// Transform.Find on the parent and activeInHierarchy through it reach the new object.
	/// </summary>
	static GameObject child(GameObject parent, string name, params Type[] types)
	{
		GameObject g = new GameObject(name, types);
		g.transform.parent = parent.transform;
		return g;
	}

	public static void StartGame(string dataPath)
	{
		// Clears the static scene, coroutines, keys and frame count, so StartGame can run again on
		// a fresh scene.
		Player.Reset(dataPath);
		GameObject gm = new GameObject("gameManager", typeof(gameManager), typeof(userData), typeof(fileIO), typeof(settingManager), typeof(gpgManager), typeof(adManager));
		((gameManager) gm.GetComponent(typeof(gameManager))).debugTm = (TextMesh) new GameObject("debugText", typeof(TextMesh)).GetComponent(typeof(TextMesh));
		new GameObject("playManager", typeof(playManager));
		new GameObject("map");
		new GameObject("cat", typeof(catManager), typeof(Animation));

		GameObject ui = new GameObject("uiManager", typeof(uiManager), typeof(Renderer));
		// Creates one hidden child per sceneTypes name, which uiManager.Main finds as name plus
		// "Ui" in enum order; only selectCatUi carries uiSelectCat.
		foreach(string s in Enum.GetNames(typeof(sceneTypes)))
			child(ui, s + "Ui", s == "selectCat" ? new[] { typeof(uiSelectCat) } : Type.EmptyTypes).SetActive(false);
		// magnetWindow and newRecord sit under their scene's UI, which is where uiManager.Main
		// looks for them.
		child(ui.transform.Find("selectCatUi").gameObject, "magnetWindow");
		child(ui.transform.Find("scoreUi").gameObject, "newRecord").SetActive(false);
		child(ui, "newVersionWindow").SetActive(false);
		child(ui, "selfAd", typeof(Renderer)).SetActive(false);
		child(ui, "coinText", typeof(TextMesh));

		new GameObject("mainCamPivot", typeof(targetAni));
		new GameObject("mainCam", typeof(targetFov));
		GameObject cams = new GameObject("mainCamTransformObj");
		// Each marker gets y equal to its index and z -10, e.g. selectCatCamTransform at (0, 3,
		// -10); play has no marker.
		string[] camNames = { "opening", "intro", "rankingBoard", "selectCat", "score", "setting" };
		for(int i = 0 ; i < camNames.Length ; i++)
			child(cams, camNames[i] + "CamTransform").transform.localPosition = new Vector3(0, i, -10);

		new GameObject("intro", typeof(introObj), typeof(Animation), typeof(targetAni));
		new GameObject("Cylinder007", typeof(Renderer));
		new GameObject("Plane009", typeof(Renderer));
		new GameObject("sound", typeof(AudioSource));
		new GameObject("bgm", typeof(AudioSource));
		// Runs Awake, then Main, then Start on every component, so every object must already
		// exist, since the Main methods find each other by name.
		Player.StartScene();
	}

	/// <summary>
	/// With a fourth word, the argument is converted to the parameter type of the first matching
	/// method in component order: enums are parsed by name, other types with the invariant culture,
	/// e.g. "3" becomes 3 for an int.
	/// </summary>
	static void send(string[] w)
	{
		GameObject g = GameObject.Find(w[1]);
		object value = null;
		if(w.Length > 3)
		{
			MethodInfo m = null;
			foreach(Component c in g.components) m = m ?? c.GetType().GetMethod(w[2]);
			// If no component has the method, or it takes no parameter, this line throws; Main
			// prints the message and reads the next line.
			Type t = m.GetParameters()[0].ParameterType;
			value = t.IsEnum ? Enum.Parse(t, w[3]) : Convert.ChangeType(w[3], t, CultureInfo.InvariantCulture);
		}
		// Without an argument, value is null, and SendMessage passes it only to methods that take
		// a parameter.
		g.SendMessage(w[2], value);
	}

	/// <summary>
	/// Prints each active object in creation order, adding its TextMesh text where it has one, e.g.
	/// "coinText: 2500".
	/// </summary>
	static void show()
	{
		foreach(GameObject g in GameObject.all)
		{
			if(!g.activeInHierarchy) continue;
			TextMesh tm = (TextMesh) g.GetComponent(typeof(TextMesh));
			Console.WriteLine(tm == null ? g.name : g.name + ": " + tm.text);
		}
	}

	public static void Main(string[] args)
	{
		StartGame(args[0]);
		string line;
		// Stops at the end of input or once the game calls Application.Quit.
		while(!Application.quit && (line = Console.ReadLine()) != null)
		{
			// Splits into at most four words, so the argument of send keeps its spaces, and
			// repeated spaces give no empty words.
			string[] w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0) continue;
			// As the player does, an error is logged and the game goes on.
			try
			{
				switch(w[0])
				{
					// Runs S divided by 0.02 frames, rounded, e.g. wait 1 runs 50 frames.
					case "wait": Player.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
					// The key counts as released only during the next frame, because Frame clears
					// it after Update.
					case "key": Input.keysUp.Add(Enum.Parse<KeyCode>(w[1])); Player.Frame(); break;
					// The frame after the message lets Update and any coroutines the message
					// started react to it.
					case "send": send(w); Player.Frame(); break;
					case "show": show(); break;
					default: Console.WriteLine("unknown command: " + line); break;
				}
			}
			catch(Exception e) { Console.WriteLine(e.GetBaseException().Message); }
		}
	}
}
