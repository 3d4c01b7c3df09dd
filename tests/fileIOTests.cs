/*
 * Checks the save files that the fileIO component keeps: their paths under the data folder, the
 * line layout of the encoded player and item files and of the plain settings file, and the
 * fallback to the backup copy when the main file is empty, cut off, blank or not a number. The
 * last test checks that a value encoded with each key from 1 to 51 decodes back. Each test builds
 * a fresh scene with start.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static testScene;

public class fileIOTests
{
	[Fact]
	public void startPutsFilesUnderPersistentDataPathAndBackupsInTheFolderItCreates()
	{
		// start returns a new temp folder, which Player.Reset makes
		// Application.persistentDataPath.
		string dir = start();
		fileIO io = get<fileIO>("gameManager");
		Assert.Equal(dir + "/playerData.dat", io.pathPlayerData);
		Assert.Equal(dir + "/itemData.dat", io.pathItemData);
		Assert.Equal(dir + "/settingData.dat", io.pathSettingData);
		// The backup folder must sit directly inside the data folder and already exist after start
		// alone.
		string bakDir = Path.GetDirectoryName(io.pathPlayerDataBak);
		Assert.True(Directory.Exists(bakDir));
		Assert.Equal(dir, Path.GetDirectoryName(bakDir));
		Assert.Equal(bakDir + "/settingData.dat", io.pathSettingDataBak);
	}

	[Fact]
	public void playerFileIsWrittenEncodedWithItsBackupAndReadBack()
	{
		start();
		Player.Frame();
		fileIO io = get<fileIO>("gameManager");
		userData ud = get<userData>("gameManager");
		// With no saved file yet, firstPlay is expected to be true.
		Assert.True(get<gameManager>("gameManager").firstPlay);

		ud.score = 1234; ud.coin = 56; ud.selectCat = 2;
		io.writePlayerFile(false);
		// Expected layout: version 1, then the key, then a 14-digit time, then score, coin and
		// selected cat, each encoded with that key, e.g. lines[3] is inputStr(1234, key).
		string[] lines = File.ReadAllLines(io.pathPlayerData);
		int key = int.Parse(lines[1]);
		Assert.Equal("1", lines[0]);
		Assert.InRange(key, 1, 51);
		Assert.Matches("^[0-9]{14}$", lines[2]);
		Assert.Equal(new[] { io.inputStr(1234, key), io.inputStr(56, key), io.inputStr(2, key) }, lines[3..]);
		Assert.True(File.Exists(io.pathPlayerDataBak));

		// The backup is deleted first so the check below shows that a read writes it again.
		File.Delete(io.pathPlayerDataBak);
		ud.score = ud.coin = ud.prevCoin = ud.selectCat = 0;
		io.readPlayerFile(false);
		// The read also sets prevCoin to the coin read, here 56.
		Assert.Equal((1234, 56, 56, 2), (ud.score, ud.coin, ud.prevCoin, ud.selectCat));
		Assert.True(File.Exists(io.pathPlayerDataBak));

		// An empty main file falls back to the backup.
		File.WriteAllText(io.pathPlayerData, "");
		ud.score = 0;
		io.readPlayerFile(false);
		Assert.Equal(1234, ud.score);

		// So does a cut-off one.
		File.WriteAllLines(io.pathPlayerData, new[] { "1", "7" });
		ud.score = 0;
		io.readPlayerFile(false);
		Assert.Equal(1234, ud.score);

		// A failed write leaves later saves on.
		string bak = io.pathPlayerDataBak;
		// A null backup path makes the write throw. After the path is restored, the next write
		// must hold 77, decoded with the key read anew from the file.
		io.pathPlayerDataBak = null;
		Assert.ThrowsAny<ArgumentException>(() => io.writePlayerFile(false));
		io.pathPlayerDataBak = bak;
		ud.score = 77;
		io.writePlayerFile(false);
		Assert.Equal(io.inputStr(77, int.Parse(File.ReadAllLines(io.pathPlayerData)[1])), File.ReadAllLines(io.pathPlayerData)[3]);
	}

	[Fact]
	public void itemFileStoresEachTrueItemAsItsSlotTimesEight()
	{
		start();
		Player.Frame();
		fileIO io = get<fileIO>("gameManager");
		userData ud = get<userData>("gameManager");
		ud.item[0] = ud.item[3] = true;
		io.writeItemFile(false);
		string[] lines = File.ReadAllLines(io.pathItemData);
		int key = int.Parse(lines[1]);
		// 23 lines: three header lines, then one line for each of the 20 items.
		Assert.Equal(23, lines.Length);
		// Item 0 is stored as 8 and item 3 as (3+1)*8 = 32; a false item is stored as 0.
		Assert.Equal(io.inputStr(8, key), lines[3]);
		Assert.Equal(io.inputStr(0, key), lines[4]);
		Assert.Equal(io.inputStr(32, key), lines[6]);

		// A value that is not its own slot's (i+1)*8 leaves that item off.
		lines[4] = io.inputStr(8, key);
		// Deleting the backup makes the edited main file the one that is read, and that read
		// writes the backup again.
		File.WriteAllLines(io.pathItemData, lines);
		File.Delete(io.pathItemDataBak);
		ud.item[0] = ud.item[3] = false;
		io.readItemFile(false);
		Assert.Equal(new[] { 0, 3 }, Array.FindAll(new[] { 0, 1, 2, 3, 4 }, i => ud.item[i]));
		Assert.True(File.Exists(io.pathItemDataBak));

		// A blank line: the backup is read instead.
		lines[5] = "";
		// The backup written by the previous read still holds items 0 and 3.
		File.WriteAllLines(io.pathItemData, lines);
		ud.item[0] = ud.item[3] = false;
		io.readItemFile(false);
		Assert.Equal(new[] { 0, 3 }, Array.FindAll(new[] { 0, 1, 2, 3, 4 }, i => ud.item[i]));
	}

	[Fact]
	public void settingsFileReadAtTheOpeningSetsVolumesAndLanguageAndIsWrittenPlainly()
	{
		string dir = start();
		// Lines are language, sound and bgm as plain numbers, applied by the first frame: sound 0
		// mutes the sound source, and language 1 moves the UI texture to (0, -0.5).
		File.WriteAllLines(dir + "/settingData.dat", new[] { "1", "0", "1" });
		Player.Frame();
		userData ud = get<userData>("gameManager");
		Assert.Equal((1, 0, 1), (ud.lang, ud.sound, ud.bgm));
		Assert.Equal(0, get<AudioSource>("sound").volume);
		Assert.Equal(1, get<AudioSource>("bgm").volume);
		Assert.Equal(new Vector2(0, -0.5f), get<Renderer>("uiManager").material.mainTextureOffset);

		fileIO io = get<fileIO>("gameManager");
		ud.lang = 0; ud.sound = 1; ud.bgm = 0;
		io.writeSettingFile(false);
		Assert.Equal(new[] { "0", "1", "0" }, File.ReadAllLines(io.pathSettingData));
		Assert.Equal(new[] { "0", "1", "0" }, File.ReadAllLines(io.pathSettingDataBak));

		// A non-numeric line: the backup is read.
		File.WriteAllText(io.pathSettingData, "x");
		// These values differ from the saved 0, 1, 0, so the assert shows the values came from the
		// backup.
		ud.lang = 1; ud.sound = 0; ud.bgm = 1;
		io.readSettingFile(false);
		Assert.Equal((0, 1, 0), (ud.lang, ud.sound, ud.bgm));
	}

	[Fact]
	public void encodedValueComesBackThroughEveryKeyAndAWrongLengthLetterGivesMinusOne()
	{
		start();
		fileIO io = get<fileIO>("gameManager");
		// One fixed encoding pins the format, and the loop checks round trips for every key from 1
		// to 51 with values up to 99999.
		Assert.Equal("HB", io.inputStr(0, 7));
		for(int key = 1 ; key <= 51 ; key++)
			foreach(int v in new[] { 0, 9, 1234, 99999 })
				Assert.Equal(v, io.outputStr(io.inputStr(v, key), key));

		string s = io.inputStr(1234, 7);
		// Putting C in place of the last letter of a valid encoding must decode to -1.
		Assert.Equal(-1, io.outputStr(s.Substring(0, s.Length - 1) + "C", 7));
	}
}
