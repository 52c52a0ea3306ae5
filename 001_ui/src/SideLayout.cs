/*
 * Plays an in or out animation on a serialized sell button through a coroutine that runs on a
 * caller-supplied MonoBehaviour, keeping the button's child color-change widget enabled only while
 * the animation plays.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SideLayout
{
	[SerializeField]
	private GameObject sellButton;

	public void PlayInAnimation(MonoBehaviour mono)
	{
		mono.StartCoroutine(this.AnimationEndWithUpdate("Cmn_Std_In02_00"));
	}

	public void PlayOutAnimation(MonoBehaviour mono)
	{
		mono.StartCoroutine(this.AnimationEndWithUpdate("Cmn_Std_Out02_00"));
	}

	private IEnumerator AnimationEndWithUpdate(string animation_name)
	{
		WidgetChildColorChange widget = this.sellButton.GetComponentInChildren<WidgetChildColorChange>();
		widget.enabled = true;
		this.sellButton.GetComponent<Animation>().Play(animation_name);
		// Polls once per frame, so the widget is switched off only after the animation stops.
		while (this.sellButton.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		widget.enabled = false;
		yield break;
	}
}
