/*
 * Draws a full-screen tinted texture through OnGUI that fades between color and transparent over
 * time seconds, then runs the finish callback.
 */
using UnityEngine;
using System;

public class ViewFadeEffect : MonoBehaviour
{
	public Color color;
	public float time;

	private float currentTime = 0f;
	private Color colorLerp = Color.clear;

	private bool isFadeStart = false;
	private Action onFinishEvent;
	private FadeEffectType fadeEffectType = FadeEffectType.Fade_In; 

	public void FadeEffectStart (FadeEffectType _type , Action _onFinishEvent)
	{
		currentTime = 0f;
		fadeEffectType = _type;
		onFinishEvent = _onFinishEvent;
		isFadeStart = true;

		colorLerp = fadeEffectType == FadeEffectType.Fade_In ? color : Color.clear; 
	}

	private void Reset ()
	{
		currentTime = 0f;
		color = Color.black;
		isFadeStart = false;
	}

	void Update ()
	{
		if(!isFadeStart)
			return;

		currentTime += Time.deltaTime;

		// Fade_In goes from color to clear, and any other type goes from clear to color. With time
		// 2, after 0.5s the blend is a quarter of the way.
		if( this.fadeEffectType == FadeEffectType.Fade_In ) colorLerp = Color.Lerp (color, Color.clear, currentTime/time); 
		else colorLerp = Color.Lerp (Color.clear, color, currentTime/time);

		// Reset sets color back to black, so a later fade uses black unless color is set again.
		if( currentTime > time )
		{
			Reset ();
			if (onFinishEvent != null) onFinishEvent ();
		}
	}

	public void OnGUI()
	{
		Color before = GUI.color;
		GUI.color = colorLerp;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), HutongGames.PlayMaker.ActionHelpers.WhiteTexture);
		GUI.color = before;
	}
}
