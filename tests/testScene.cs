using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's scene is static, so the tests run one after another, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class testScene
{
	// Builds and starts the scene as the example does, on a fresh data folder.
	public static string start(bool saved = false)
	{
		string dir = Path.Combine(Path.GetTempPath(), "gameTest" + Guid.NewGuid().ToString("N"));
		Program.StartGame(dir);
		if(saved) get<fileIO>("gameManager").writePlayerFile(false);
		return dir;
	}

	public static T get<T>(string name) where T : Component
	{
		return (T) obj(name).GetComponent(typeof(T));
	}

	public static GameObject obj(string name)
	{
		return GameObject.all.Find(g => g.name == name);
	}

	public static void runTo(float time)
	{
		Player.Run(time - Time.time);
	}

	// What a UI touch or a message from the phone does: a message, then a frame.
	public static void send(string method, object value = null)
	{
		obj("gameManager").SendMessage(method, value);
		Player.Frame();
	}

	public static void key(KeyCode k)
	{
		Input.keysUp.Add(k);
		Player.Frame();
	}
}
