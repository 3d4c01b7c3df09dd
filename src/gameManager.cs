/*
 * Runs the game's scene state machine. Code anywhere sets scene, and on the next Update the change
 * is noticed by comparing it with prevScene; sceneEvent then runs once. sceneEvent moves the main
 * camera to that scene's stored transform, resets the play map when needed, and triggers loading
 * and saving, banner and score messages on components of this GameObject through SendMessage. It
 * then tells uiManager about the change. The Escape key maps each scene to its back action, and
 * the reward methods adjust userData when their messages arrive.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds one camera target transform per scene. Start fills it by child name under
/// mainCamTransformObj.
/// </summary>
[Serializable]
public class mainCamTransformData
{
	public Transform intro;
	public Transform rankingBoard;
	public Transform selectCat;
	public Transform score;
	public Transform opening;
	public Transform setting;
}

[Serializable]
public class gameManager : MonoBehaviour
{
	public gameManager gameMgr;
	public playManager playMgr;
	public uiManager uiMgr;
	public userData ud;
	
	public targetAni mainCamTargetAniScript;
	public targetFov mainCamTargetFovScript;
	
	/// <summary>
	/// scene is the requested scene. prevScene is what Update last acted on, so a difference
	/// between them triggers sceneEvent exactly once.
	/// </summary>
	public sceneTypes scene;
	public sceneTypes prevScene;
	
	private Transform tempTransform;
	
	public Transform mainCamTransform;
	public mainCamTransformData mainCamTransforms;
	
	public bool tutorial;
	public bool magnetDemo;
	public TextMesh debugTm;
	
	public bool firstPlay;
	public int interstitialADCount;
	
	/// <summary>
	/// Finds the manager objects by name. If any named object is absent, the chained GetComponent
	/// call throws.
	/// </summary>
	public virtual void Awake()
	{
		gameMgr = (gameManager) GameObject.Find("gameManager").GetComponent("gameManager");
		playMgr = (playManager) GameObject.Find("playManager").GetComponent("playManager");
		uiMgr = (uiManager) GameObject.Find("uiManager").GetComponent("uiManager");
		ud = (userData) gameObject.GetComponent("userData");
		
		mainCamTargetAniScript = (targetAni) GameObject.Find("mainCamPivot").GetComponent(typeof(targetAni));
		mainCamTargetFovScript = (targetFov) GameObject.Find("mainCam").GetComponent(typeof(targetFov));
	}
	
	public virtual void rewardCoin()
	{
		// Adds 2500 coins to the in-memory value. It is saved on the next writePlayerFile.
		ud.coin += 2500;
		uiMgr.SendMessage("rewardCoin");
	}
	
	public virtual void rewardMagnet()
	{
		// hasMagnet is 1 for a single magnet granted here, -1 for the unlimited one, and 0 for
		// none. Only the value 1 is given back at the score scene.
		ud.hasMagnet = 1;
		ud.magnetAdWatched = true;
		uiMgr.SendMessage("closeMagnetWindow");
	}
	
	public virtual void activeInfinityMagnet()
	{
		debugTm.text += "\n무제한 자석 활성.";
		ud.hasMagnet = -1;
	}
	
	public virtual void newVersion()
    {
    	uiMgr.SendMessage("newVersion");
    }
    
    public virtual void setSelfAd(string imgUrl)
    {
    	uiMgr.SendMessage("setSelfAd", imgUrl);
    }
    
    public virtual void goPlayStore()
    {
    	Application.OpenURL("https://play.google.com/store/apps/details?id=com.SolbeVel.TheLastBanacat");
    }
    
    public virtual void goFacebook()
    {
    	Application.OpenURL("https://www.facebook.com/lastbanacat");
    }
	
	/// <summary>
	/// Runs the entry work for the current scene and ends by passing both the new and the previous
	/// scene to uiManager.
	/// </summary>
	public virtual void sceneEvent()
	{
		switch(scene)
		{
			//시작
			case sceneTypes.opening:
				tempTransform = mainCamTransforms.opening;
				mainCamTargetAniScript.ani(tempTransform.localPosition, tempTransform.localEulerAngles, transform.localScale, 0.01f);
				// Reads all three files in order as soon as the opening starts. Each read falls
				// back to its backup on its own.
				gameObject.SendMessage("readPlayerFile", false);
				gameObject.SendMessage("readItemFile", false);
				gameObject.SendMessage("readSettingFile", false);
				gameObject.SendMessage("login");
				break;
			
			//메인
			case sceneTypes.intro:
				tempTransform = mainCamTransforms.intro;
				mainCamTargetAniScript.ani(tempTransform.localPosition, tempTransform.localEulerAngles, transform.localScale, 1);
				playMgr.currentDistance = 0;
				playMgr.resetMap(0);
				playMgr.setStage(0);
				// The cat selection is realigned only when returning from the selectCat scene.
				if(prevScene == sceneTypes.selectCat)
					uiMgr.uiSceneSelectCat.SendMessage("alignSelectCat");
				gameObject.SendMessage("bannerHide");
				break;
				
			//랭킹
			case sceneTypes.rankingBoard:
				tempTransform = mainCamTransforms.rankingBoard;
				mainCamTargetAniScript.ani(tempTransform.localPosition, tempTransform.localEulerAngles, transform.localScale, 1);
				break;
				
			//냥선택
			case sceneTypes.selectCat:
				tempTransform = mainCamTransforms.selectCat;
				mainCamTargetAniScript.ani(tempTransform.localPosition, tempTransform.localEulerAngles, transform.localScale, 1);
				playMgr.currentDistance = 0;
				gameObject.SendMessage("bannerShow");
				break;
				
			//플레이
			case sceneTypes.play:
				// Normal play continues from catDistance. The tutorial and the magnet demo restart
				// from distance 0 instead, with a different map offset.
				playMgr.currentDistance = playMgr.catDistance;
				if(tutorial) 
				{
					playMgr.resetMap(-65);
					playMgr.tutorialPlayerTurn = 0;
					playMgr.currentDistance = 0;
				}
				else if(magnetDemo) 
				{
					playMgr.resetMap(-65);
					playMgr.currentDistance = 0;
				}
				else playMgr.resetMap(-45);
				playMgr.setStage(0);
				debugTm.text = string.Empty;
				// Player data is saved at the start of each run, as well as at the score scene.
				gameObject.SendMessage("writePlayerFile", false);
				gameObject.SendMessage("bannerHide");
				break;
				
			//점수
			case sceneTypes.score:
				tempTransform = mainCamTransforms.score;
				mainCamTargetAniScript.ani(tempTransform.localPosition, tempTransform.localEulerAngles, transform.localScale, 1);
				// The stored score is distance times 10. For example, a distance of 123.45 gives
				// 1234.5; if that is greater than the score, the new score is 1234 after the cast.
				if(playMgr.currentDistance * 10 > ud.score)
				{
					ud.score = (int)(playMgr.currentDistance * 10);
					debugTm.text += "\nGPG 점수전송.";
					gameObject.SendMessage("postScore", ud.score);
					uiMgr.SendMessage("showNewRecord", true);
				}
				else
					uiMgr.SendMessage("showNewRecord", false);
				
				// 마그넷 해제 및 반납
				if(ud.magnet && ud.hasMagnet == 1)
				{
					// Only a single-use magnet (hasMagnet 1) that was in use is taken back. The
					// unlimited magnet (-1) stays.
					ud.hasMagnet = 0;
					ud.magnet = false;
				}
				
				gameObject.SendMessage("writePlayerFile", false);
				gameObject.SendMessage("bannerShow");
				break;
				
			//환경설정
			case sceneTypes.setting:
				tempTransform = mainCamTransforms.setting;
				mainCamTargetAniScript.ani(tempTransform.localPosition, tempTransform.localEulerAngles, transform.localScale, 1);
				break;
		}
		
		uiMgr.sceneChangeEvent(scene, prevScene);
	}
	
	/// <summary>
	/// On a first play, a request for selectCat goes straight into the tutorial run instead.
	/// </summary>
	public virtual void setScene(sceneTypes s)
	{
		scene = s;
		if(scene == sceneTypes.selectCat && firstPlay)
		{
			setSceneTutorial();
		}
	}
	
	public virtual void setSceneTutorial()
	{
		tutorial = true;
		scene = sceneTypes.play;
	}
	
	public virtual void Start()
	{
		debugTm.text += "\n\nApplication.version : " + Application.version;
		// prevScene starts as play, so the first Update runs sceneEvent for whatever scene is set
		// at startup, unless that scene is play.
		prevScene = sceneTypes.play;

		//카메라 관련
		mainCamTransform = GameObject.Find("mainCamTransformObj").transform;
		
		mainCamTransforms = new mainCamTransformData();
		mainCamTransforms.opening = mainCamTransform.Find("openingCamTransform");
		mainCamTransforms.intro = mainCamTransform.Find("introCamTransform");
		mainCamTransforms.rankingBoard = mainCamTransform.Find("rankingBoardCamTransform");
		mainCamTransforms.selectCat = mainCamTransform.Find("selectCatCamTransform");
		mainCamTransforms.score = mainCamTransform.Find("scoreCamTransform");
		mainCamTransforms.setting = mainCamTransform.Find("settingCamTransform");
	}
	
	public virtual void Update()
	{
		// sceneEvent must run before prevScene is updated. Scene changes made later in this frame,
		// such as by Escape, take effect on the next Update.
		if(prevScene != scene) sceneEvent();
		prevScene = scene;
		
		//터치시
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			switch(scene)
			{
				case sceneTypes.intro:
					Application.Quit();
					break;
				case sceneTypes.selectCat:
					scene = sceneTypes.intro;
					break;
				case sceneTypes.play:
					// 튜토리얼 -> 메인으로 바로가기
					if(tutorial && !firstPlay) scene = sceneTypes.intro;
					break;
				case sceneTypes.score:
					scene = sceneTypes.intro;
					break;
				case sceneTypes.setting:
					// Settings are saved only when leaving the setting scene with Escape.
					gameObject.SendMessage("writeSettingFile", false);
					scene = sceneTypes.intro;
					break;
			}
		}
		
	}

	public virtual void Main()
	{
	}
}
