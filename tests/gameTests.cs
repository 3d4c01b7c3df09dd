/*
 * Drives whole scenes the way the example does. start builds the scene; runTo and Player.Run
 * advance in 0.02 s frames; send delivers a message to gameManager and then runs a frame; key
 * releases a key for one frame. The tests follow the opening into the intro scene, camera moves on
 * scene changes, the tutorial against a normal run, scoring, the back key and rewards, checking
 * active objects, component values and saved files.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static testScene;

public class gameTests
{
	/// <summary>
	/// Looked up anew on each use, because every start builds new objects.
	/// </summary>
	static gameManager gm { get { return get<gameManager>("gameManager"); } }
	static userData ud { get { return get<userData>("gameManager"); } }
	static playManager pm { get { return get<playManager>("playManager"); } }
	static bool shown(string name) { return obj(name).activeInHierarchy; }

	[Fact]
	public void openingReadsTheFilesLogsInAndRunsTheIntroIntoTheIntroScene()
	{
		start();
		// The first frame is expected to read the files, sign in and start the intro clip.
		Player.Frame();
		Assert.Contains("itemData.dat", get<TextMesh>("debugText").text);
		Assert.Contains("settingData.dat", get<TextMesh>("debugText").text);
		Assert.True(get<gpgManager>("gameManager").signedIn);
		Assert.Equal("intro", get<Animation>("intro").clip);

		// Checks bracket points in the intro within a tenth of a second, e.g. Plane009 is still
		// enabled at 2.7 s but off by 2.9 s, with the texture offset set.
		runTo(2.7f);
		Assert.True(get<Renderer>("Plane009").enabled);
		runTo(2.9f);
		Assert.Equal(new Vector2(0, -0.5f), get<Renderer>("Cylinder007").material.mainTextureOffset);
		Assert.False(get<Renderer>("Plane009").enabled);

		runTo(5.7f);
		Assert.Null(get<Animation>("cat").clip);
		// Map, stage and banner are changed between 5.7 s and 5.9 s, so the checks at 6.1 s show
		// they were put back to 0, 0 and hidden.
		pm.resetMap(9); pm.setStage(3);
		get<adManager>("gameManager").bannerShown = true;
		runTo(5.9f);
		Assert.Equal("run", get<Animation>("cat").clip);
		Assert.NotEqual(0, obj("intro").transform.localPosition.y);
		runTo(6.1f);
		Assert.Equal(sceneTypes.intro, gm.scene);
		Assert.True(shown("introUi"));
		Assert.False(shown("openingUi"));
		Assert.Equal((0f, 0), (obj("map").transform.localPosition.x, pm.stage));
		Assert.False(get<adManager>("gameManager").bannerShown);
		Assert.True(shown("intro"));
		runTo(6.9f);
		Assert.False(shown("intro"));
	}

	[Fact]
	public void sceneChangesMoveTheCameraOverASecondAndSwapTheUi()
	{
		// start(true) writes a player file before the first frame.
		start(true);
		Transform pivot = obj("mainCamPivot").transform;
		// After two frames, the pivot sits on openingCamTransform at (0, 0, -10).
		Player.Frame();
		Player.Frame();
		Assert.Equal(obj("openingCamTransform").transform.localPosition, pivot.localPosition);
		runTo(7);

		foreach(sceneTypes s in new[] { sceneTypes.rankingBoard, sceneTypes.setting, sceneTypes.intro })
		{
			Vector3 from = pivot.localPosition, to = obj(s + "CamTransform").transform.localPosition;
			send("setScene", s);
			// send's frame plus 24 more frames is 25 × 0.02 = 0.5 s, so a one-second move must be
			// at its midpoint, checked to three decimals; 0.6 s more finishes it.
			Player.Run(0.48f);
			Assert.Equal(Vector3.Lerp(from, to, 0.5f).y, pivot.localPosition.y, 3);
			Player.Run(0.6f);
			Assert.Equal(to, pivot.localPosition);
			Assert.True(shown(s + "Ui"));
		}
		// Going on to intro hid the setting UI again.
		Assert.False(shown("settingUi"));

		send("setScene", sceneTypes.selectCat);
		Assert.True(get<adManager>("gameManager").bannerShown);
		Assert.True(shown("selectCatUi"));
		// Escape in selectCat must go back to intro, align the strip to x = -3 for cat 3 and hide
		// the banner.
		ud.selectCat = 3;
		key(KeyCode.Escape);
		Player.Frame();
		Assert.Equal(sceneTypes.intro, gm.scene);
		Assert.Equal(-3, obj("selectCatUi").transform.localPosition.x);
		Assert.False(get<adManager>("gameManager").bannerShown);
	}

	[Fact]
	public void firstPlayGoesIntoTheTutorialAndASavedOneStartsARunAtCatDistance()
	{
		start();
		runTo(7);
		// A nonzero value, so the assert shows that entering the tutorial set it to 0.
		pm.tutorialPlayerTurn = 4;
		send("setScene", sceneTypes.selectCat);
		Assert.Equal((sceneTypes.play, true), (gm.scene, gm.tutorial));
		// The tutorial puts the map at x -65, while a run on a saved game puts it at -45.
		Assert.Equal(-65, obj("map").transform.localPosition.x);
		Assert.Equal(0, pm.tutorialPlayerTurn);
		Assert.InRange(pm.currentDistance, 0, 0.1f);
		// The player file is expected to be written, with its path at the start of debugText after
		// a newline.
		Assert.StartsWith("\n" + get<fileIO>("gameManager").pathPlayerData, get<TextMesh>("debugText").text);
		Assert.True(File.Exists(get<fileIO>("gameManager").pathPlayerData));

		start(true);
		runTo(7);
		// currentDistance must start from catDistance, 100, plus the 0.02 s of send's frame in
		// play, so it stays inside 100.1.
		pm.catDistance = 100;
		send("setScene", sceneTypes.selectCat);
		send("setScene", sceneTypes.play);
		Assert.False(gm.tutorial);
		Assert.Equal(-45, obj("map").transform.localPosition.x);
		Assert.InRange(pm.currentDistance, 100, 100.1f);
	}

	[Fact]
	public void scoreKeepsTheBestPostsItAndHandsABorrowedMagnetBack()
	{
		start(true);
		runTo(7);
		fileIO io = get<fileIO>("gameManager");
		ud.score = 20;
		ud.hasMagnet = 1; ud.magnet = true;
		send("setScene", sceneTypes.play);
		Player.Run(3);
		// Score 30 beats the stored 20, so it is kept, posted, saved and marked as a new record.
		send("setScene", sceneTypes.score);
		Assert.Equal(30, ud.score);
		Assert.Equal(30, get<gpgManager>("gameManager").postedScore);
		Assert.True(shown("newRecord"));
		// A magnet count of 1 is used up by reaching score, while -1 with magnet stays unchanged
		// in the second round.
		Assert.Equal((0, false), (ud.hasMagnet, ud.magnet));
		Assert.True(get<adManager>("gameManager").bannerShown);
		string[] lines = File.ReadAllLines(io.pathPlayerData);
		Assert.Equal(30, io.outputStr(lines[3], int.Parse(lines[1])));

		ud.hasMagnet = -1; ud.magnet = true;
		send("setScene", sceneTypes.play);
		// The shorter run does not beat 30, so the best score stays and newRecord is hidden.
		Player.Run(1);
		send("setScene", sceneTypes.score);
		Assert.Equal(30, ud.score);
		Assert.False(shown("newRecord"));
		Assert.Equal((-1, true), (ud.hasMagnet, ud.magnet));
	}

	[Fact]
	public void backKeyReturnsToIntroWritesSettingsAndQuitsFromIntro()
	{
		start();
		runTo(7);
		// On a first play, selectCat goes straight into play, where Escape leaves the scene
		// unchanged.
		send("setScene", sceneTypes.selectCat);
		key(KeyCode.Escape);
		Player.Frame();
		Assert.Equal(sceneTypes.play, gm.scene);

		start(true);
		runTo(7);
		// Both ways into score must let Escape return to intro.
		foreach(string method in new[] { "setSceneTutorial", "setScene" })
		{
			send(method, sceneTypes.score);
			key(KeyCode.Escape);
			Player.Frame();
			Assert.Equal(sceneTypes.intro, gm.scene);
		}
		send("setScene", sceneTypes.setting);
		ud.lang = 1;
		// key runs a frame, so the settings file already holds language 1 and the scene is intro
		// before any other frame.
		key(KeyCode.Escape);
		Assert.Equal("1", File.ReadAllLines(get<fileIO>("gameManager").pathSettingData)[0]);
		Assert.Equal(sceneTypes.intro, gm.scene);
		// This frame clears the key; the next Escape, now in intro, quits.
		Player.Frame();
		Assert.False(Application.quit);
		key(KeyCode.Escape);
		Assert.True(Application.quit);
	}

	[Fact]
	public void rewardsAndPhoneMessagesReachTheUi()
	{
		string dir = start(true);
		runTo(7);
		send("setScene", sceneTypes.selectCat);
		// Starting from the saved 0 coins, rewardCoin must give 2500 and show it in coinText.
		send("rewardCoin");
		Assert.Equal((2500, "2500"), (ud.coin, get<TextMesh>("coinText").text));
		Assert.True(shown("magnetWindow"));
		send("rewardMagnet");
		Assert.Equal((1, true), (ud.hasMagnet, ud.magnetAdWatched));
		Assert.False(shown("magnetWindow"));
		send("activeInfinityMagnet");
		Assert.Equal(-1, ud.hasMagnet);
		send("newVersion");
		Assert.True(shown("newVersionWindow"));

		// A missing file leaves selfAd hidden; an existing one, read at once, shows selfAd a frame
		// later with the file's bytes as its texture.
		send("setSelfAd", "file://" + dir + "/missing.png");
		Player.Frame();
		Assert.False(shown("selfAd"));
		File.WriteAllBytes(dir + "/ad.png", new byte[] { 1, 2, 3 });
		send("setSelfAd", "file://" + dir + "/ad.png");
		Player.Frame();
		Assert.True(shown("selfAd"));
		Assert.Equal(new byte[] { 1, 2, 3 }, get<Renderer>("selfAd").material.mainTexture.data);

		// Console output is captured to check the addresses that OpenURL prints.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		send("goPlayStore");
		send("goFacebook");
		Console.SetOut(console);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", output.ToString());
		Assert.Contains("OpenURL https://www.facebook.com/", output.ToString());
	}
}
