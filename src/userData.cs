/*
 * Player state that other components read and write: score, coins, selected cat, 20 item flags,
 * the settings with sound and bgm starting at 1, and magnets.
 */
using System;
using UnityEngine;

[Serializable]
public class userData : MonoBehaviour
{
	public int score;
	public int coin;
	public int prevCoin;
	public int selectCat;
	public bool[] item = new bool[20];
	
	public int lang;
	public int sound = 1;
	public int bgm = 1;
	
	public int hasMagnet;
	public bool magnet;
	public bool magnetAdWatched;
}
