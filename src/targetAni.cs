/*
 * Moves its object's local position, rotation and scale in a straight line to a target over a
 * given time. ani records the starting values and resets the clock. Each Update then advances the
 * clock by the frame time until aniTime is reached.
 */
using System;
using UnityEngine;

[Serializable]
public class targetAni : MonoBehaviour
{
	private Vector3 startPosition;
	private Vector3 startEulerAngles;
	private Vector3 startScale;
	private Vector3 targetPosition;
	private Vector3 targetEulerAngles;
	private Vector3 targetScale;
	
	private float aniTime;
	private float passedTime;
	
	public virtual void ani(Vector3 position, Vector3 eulerAngles, Vector3 scale, float time)
	{
		startPosition = transform.localPosition;
		startEulerAngles = transform.localEulerAngles;
		startScale = transform.localScale;
		targetPosition = position;
		targetEulerAngles = eulerAngles;
		targetScale = scale;
		aniTime = time;
		passedTime = 0;
	}
	
	public virtual void Update()
	{
		// Also returns before any ani call, since both times start at 0; with a time of 0 the
		// object stays where it is.
		if(passedTime >= aniTime) return;
		
		// Clamping to aniTime makes the last step land exactly on the target with t = 1, e.g. a
		// time of 1 at 0.02 s a frame ends after 50 frames.
		passedTime = Math.Min(passedTime + Time.deltaTime, aniTime);
		float t = passedTime / aniTime;
		transform.localPosition = Vector3.Lerp(startPosition, targetPosition, t);
		transform.localEulerAngles = Vector3.Lerp(startEulerAngles, targetEulerAngles, t);
		transform.localScale = Vector3.Lerp(startScale, targetScale, t);
	}
}
