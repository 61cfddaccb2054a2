/*
 * A singleton voice manager built on MgrAudioBase. Its Play overloads start a voice by key or by
 * path with the given fade-in and 0.0 for the base's third argument. They return the weak
 * reference only while it points at an AudioController, and null otherwise.
 */
using UnityEngine;
using System;

namespace Prirobex
{
/// <summary>
/// ボイス管理
/// </summary>
public class MgrVoice : MgrAudioBase<MgrVoice>
{
    public static MgrVoice Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = CreateManagerInstance("MgrVoice");
            }
            return instance_;
        }
    }

    public static bool IsValidateInstance()
    {
        if (instance_ == null)
            return false;
        return true;
    }

    public WeakReference	Play(int key, float fadeinSec = 0.0f)
    {
		WeakReference		wr = base.Play(key, fadeinSec, 0.0f);;
		if(wr == null)
		{
			return null;
		}
		// A collected target or one of another type gives null, so a non-null result always refers
		// to a live controller at return time.
		AudioController		controller = wr.Target as AudioController;
		if(controller == null)
		{
			return null;
		}
		return wr;
    }

    public WeakReference	Play(string path, float fadeinSec = 0.0f)
    {
		WeakReference		wr = base.Play(path, fadeinSec, 0.0f);;
		if(wr == null)
		{
			return null;
		}
		AudioController		controller = wr.Target as AudioController;
		if(controller == null)
		{
			return null;
		}
		return wr;
    }
}
}
