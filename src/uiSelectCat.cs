/*
 * Shifts the selection strip left by one unit for each step of the selected cat, e.g. cat 3 puts
 * it at x = -3, using the userData that Main finds.
 */
using System;
using UnityEngine;

[Serializable]
public class uiSelectCat : MonoBehaviour
{
	public userData ud;
	
	public virtual void alignSelectCat()
	{
		transform.localPosition = new Vector3(-ud.selectCat, 0, 0);
	}
	
	public virtual void Main()
	{
		ud = (userData) GameObject.Find("gameManager").GetComponent("userData");
	}
}
