/*
 * On each pointer release, stops the sample voice from the previous release and plays the config
 * sample voice again, so the current voice volume can be heard.
 */
using UnityEngine; using UnityEngine.EventSystems; using Prirobex; using System;

public class VoiceVolumCheck : MonoBehaviour , IPointerUpHandler
{
	WeakReference voice;

	public void OnPointerUp(PointerEventData eventData) 
	{
		if(voice != null)
		{
			MgrVoice.Instance.Stop(voice);
		}

		voice = MgrVoice.Instance.Play((int)VoiceTable.ID.VO_CONFIG_001);
	}
}
