// A plain stand-in for the ad service, which isn't rebuilt here: it keeps whether the banner is
// shown and prints it.
using System;
using UnityEngine;

[Serializable]
public class adManager : MonoBehaviour
{
	public bool bannerShown;
	
	public virtual void bannerShow()
	{
		bannerShown = true;
		Debug.Log("bannerShow");
	}
	
	public virtual void bannerHide()
	{
		bannerShown = false;
		Debug.Log("bannerHide");
	}
}
