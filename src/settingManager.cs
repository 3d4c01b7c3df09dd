/*
 * Applies settings to the scene. Main finds the sound and bgm AudioSources and the uiManager
 * material by object name. The setters then write each volume straight from the int, and shift the
 * UI texture down by half for each language step, e.g. language 1 gives offset (0, -0.5).
 */
using System;
using UnityEngine;

[Serializable]
public class settingManager : MonoBehaviour
{
	public AudioSource soundSource;
	public AudioSource bgmSource;
	public Material uiMat;
	
	public virtual void setSoundVol(int v)
	{
		soundSource.volume = v;
	}
	
	public virtual void setBgmVol(int v)
	{
		bgmSource.volume = v;
	}
	
	public virtual void setLang(int l)
	{
		uiMat.mainTextureOffset = new Vector2(0, -0.5f * l);
	}
	
	public virtual void Main()
	{
		soundSource = (AudioSource) GameObject.Find("sound").GetComponent(typeof(AudioSource));
		bgmSource = (AudioSource) GameObject.Find("bgm").GetComponent(typeof(AudioSource));
		uiMat = ((Renderer) GameObject.Find("uiManager").GetComponent(typeof(Renderer))).material;
	}
}
