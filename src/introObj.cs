/*
 * Plays the opening sequence as a timed coroutine. It plays the intro animation, then changes the
 * title texture offset and hides the title, moves the camera pivot and starts the cat running.
 * Next it sets gameManager's scene to intro, and about 6.8 seconds after the start it deactivates
 * itself.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class introObj : MonoBehaviour
{
	public gameManager gameMgr;
	public playManager playMgr;
	
	public Material objMat;
	public Renderer titleRend;
	
	public targetAni targetAniScript;
	
	public virtual IEnumerator Start()
	{
		//obj
		((Animation) GetComponent(typeof(Animation))).Play("intro");
		
		// The waits of 2.8, 3, 0.2 and 0.8 seconds run in sequence, so each step's timing depends
		// on all the waits before it.
		yield return new WaitForSeconds(2.8f);
		
		objMat.mainTextureOffset = new Vector2(0, -0.5f);
		titleRend.enabled = false;
		
		yield return new WaitForSeconds(3);
		
		targetAniScript.ani(
			new Vector3(0.7f, -6, -5.16f), 
			new Vector3(-20, 0, 0), 
			new Vector3(1, 1, 1), 1);

		//cat
		playMgr.catMgr.aniPlay("openingLoop");
		playMgr.catMgr.aniCrossFade("run", 0.1f);
		
		yield return new WaitForSeconds(0.2f);
		
		// Setting scene directly lets gameManager's Update detect the change and run the intro
		// scene event.
		gameMgr.scene = sceneTypes.intro;
		
		yield return new WaitForSeconds(0.8f);
		gameObject.SetActive(false);
	}

	public virtual void Update()
	{
	}
	
	/// <summary>
	/// Fetches its references by object name. Start uses all of them, so they must be assigned
	/// before Start runs.
	/// </summary>
	public virtual void Main()
	{
		gameMgr = (gameManager) GameObject.Find("gameManager").GetComponent("gameManager");
		playMgr = (playManager) GameObject.Find("playManager").GetComponent("playManager");
		
		objMat = ((Renderer) GameObject.Find("Cylinder007").GetComponent(typeof(Renderer))).material;
		titleRend = (Renderer) GameObject.Find("Plane009").GetComponent(typeof(Renderer));
		
		targetAniScript = (targetAni) GetComponent(typeof(targetAni));
	}

}
