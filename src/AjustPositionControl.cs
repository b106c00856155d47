/*
 * Slides the object horizontally to an x set by the screen's width-to-height ratio; AjustPosition
 * picks the target, keeping y and z, and waits on MoveObject, which moves it there over
 * transitionTime seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AjustPositionControl : MonoBehaviour
{

	private float offset = 1.60f;
	private float marginFactor = 0.8f;
	private Vector3 destinationPos;
	private Vector3 currentPos;
	private float transitionTime = 1.0f;

	public virtual IEnumerator AjustPosition()
	{
		currentPos = transform.position;
		destinationPos = transform.position;
		// A 16:9 screen gives (1.60 - 1.78) * 0.8, about -0.14.
		destinationPos.x = (offset - GetScreenRatio()) * marginFactor;
		yield return StartCoroutine(MoveObject(transform, currentPos, destinationPos, transitionTime));
	}

	public virtual IEnumerator MoveObject( Transform thisTransform ,  Vector3 startPos ,  Vector3 endPos ,  float time  )
	{
		float i = 0;
		float rate = 1.0f / time;
		while ( i < 1.0f )
		{
			// i may pass 1; Lerp clamps it, so the last frame lands exactly on endPos.
			i += Time.deltaTime * rate;
			thisTransform.position = Vector3.Lerp(startPos, endPos, i);
			yield return null;
		}
	}

	public virtual float GetScreenRatio()
	{
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		return screenWidth / screenHeight;
	}

	public virtual void Main()
	{
	}
}
