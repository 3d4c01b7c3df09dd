/*
 * Plays or cross-fades named clips on the Animation component that Main fetches from the same
 * object, so the clip methods need Main to have run first.
 */
using System;
using UnityEngine;

[Serializable]
public class catManager : MonoBehaviour
{
	public Animation catAni;
	
	public virtual void aniPlay(string clip)
	{
		catAni.Play(clip);
	}
	
	public virtual void aniCrossFade(string clip, float fade)
	{
		catAni.CrossFade(clip, fade);
	}
	
	public virtual void Main()
	{
		catAni = (Animation) GetComponent(typeof(Animation));
	}
}
