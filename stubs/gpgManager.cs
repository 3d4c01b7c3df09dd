// A plain stand-in for the phone's sign-in and leaderboard service, which isn't rebuilt here:
// it keeps what it was told and prints it.
using System;
using UnityEngine;

[Serializable]
public class gpgManager : MonoBehaviour
{
	public bool signedIn;
	public int postedScore;
	
	public virtual void login()
	{
		signedIn = true;
		Debug.Log("login");
	}
	
	public virtual void postScore(int score)
	{
		postedScore = score;
		Debug.Log("postScore " + score);
	}
}
