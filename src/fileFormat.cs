/*
 * Serializable records with ver, key and time fields, plus a string field beside an int one for
 * each saved value; they hold no logic.
 */
using System;

[Serializable]
public class fileFormatPlayer
{
	public int ver;
	public int key;
	public string time;
	public string scoreS;
	public int score;
	public string coinS;
	public int coin;
	public string selectCatS;
	public int selectCat;
}

[Serializable]
public class fileFormatItem
{
	public int ver;
	public int key;
	public string time;
	public string[] itemS;
	public int[] item;
}
