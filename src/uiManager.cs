/*
 * Switches and fills the UI. Main finds the userData and every UI object by name under this
 * object. The other methods, reached by messages, show or hide those objects or set the coin text.
 * setSelfAd is a coroutine that loads an image and shows the ad only if the load has no error.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class uiManager : MonoBehaviour
{
	public userData ud;
	
	public GameObject[] uiScenes = new GameObject[7]; //in sceneTypes order
	public GameObject uiSceneSelectCat;
	
	public TextMesh coinTm;
	public GameObject magnetWindow;
	public GameObject newVersionWindow;
	public GameObject newRecord;
	public GameObject selfAd;
	
	public virtual void sceneChangeEvent(sceneTypes scene, sceneTypes prevScene)
	{
		// Hiding comes first, so when scene equals prevScene that UI still ends up shown.
		uiScenes[(int) prevScene].SetActive(false);
		uiScenes[(int) scene].SetActive(true);
	}
	
	public virtual void rewardCoin()
	{
		coinTm.text = ud.coin.ToString();
	}
	
	public virtual void closeMagnetWindow()
	{
		magnetWindow.SetActive(false);
	}
	
	public virtual void newVersion()
	{
		newVersionWindow.SetActive(true);
	}
	
	public virtual void showNewRecord(bool show)
	{
		newRecord.SetActive(show);
	}
	
	public virtual IEnumerator setSelfAd(string imgUrl)
	{
		WWW www = new WWW(imgUrl);
		// The coroutine resumes here once the request is done; on an error, selfAd stays hidden.
		yield return www;
		if(www.error == null)
		{
			((Renderer) selfAd.GetComponent(typeof(Renderer))).material.mainTexture = www.texture;
			selfAd.SetActive(true);
		}
	}
	
	public virtual void Main()
	{
		ud = (userData) GameObject.Find("gameManager").GetComponent("userData");
		
		// Needs one child named after each scene, e.g. index 3 finds selectCatUi; a missing child
		// throws on .gameObject.
		for(int i = 0 ; i < uiScenes.Length ; i++)
			uiScenes[i] = transform.Find(((sceneTypes) i).ToString() + "Ui").gameObject;
		uiSceneSelectCat = uiScenes[(int) sceneTypes.selectCat];
		
		coinTm = (TextMesh) transform.Find("coinText").GetComponent(typeof(TextMesh));
		magnetWindow = uiSceneSelectCat.transform.Find("magnetWindow").gameObject;
		newVersionWindow = transform.Find("newVersionWindow").gameObject;
		newRecord = uiScenes[(int) sceneTypes.score].transform.Find("newRecord").gameObject;
		selfAd = transform.Find("selfAd").gameObject;
	}
}
