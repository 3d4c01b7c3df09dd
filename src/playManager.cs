/*
 * Holds the state of a run. Main finds gameManager, the cat and the map by object name. Update
 * adds the frame time to currentDistance, but only while the scene is play. resetMap sets the
 * map's x, and setStage sets the stage number.
 */
using System;
using UnityEngine;

[Serializable]
public class playManager : MonoBehaviour
{
	public gameManager gameMgr;
	public catManager catMgr;
	public Transform map;
	
	public float currentDistance;
	public float catDistance;
	public int tutorialPlayerTurn;
	public int stage;
	
	public virtual void resetMap(float x)
	{
		map.localPosition = new Vector3(x, 0, 0);
	}
	
	public virtual void setStage(int n)
	{
		stage = n;
	}
	
	public virtual void Update()
	{
		// At 0.02 s a frame, one second of play adds 1 to currentDistance.
		if(gameMgr.scene == sceneTypes.play) currentDistance += Time.deltaTime;
	}
	
	public virtual void Main()
	{
		gameMgr = (gameManager) GameObject.Find("gameManager").GetComponent("gameManager");
		catMgr = (catManager) GameObject.Find("cat").GetComponent("catManager");
		map = GameObject.Find("map").transform;
	}
}
