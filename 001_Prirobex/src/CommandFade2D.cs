/*
 * Starts a full-screen UI fade and holds the script for its duration. Begin reads the time and the
 * type, starts the fade and stores the time. UpdateCoroutine then counts that same time down frame
 * by frame.
 */
using UnityEngine;
using Prirobex;

public class CommandFade2D : CommandBase
{
	private const string TAG_NAME = "fade2d";

	const string FADE_IN  = "in";

	float waitTime_;

	public CommandFade2D() : base()
	{
	}

	public override string GetTagName()
	{
		return TAG_NAME;
	}

	public override bool Begin(ScriptContext context, CommandElement element)
	{
		float time = 0f;
		if(!element.GetTime(ref time)) time = 0f;
		waitTime_ = time;

		string valueType = string.Empty;
		if(!element.GetType(ref valueType))
		{
			// A tag with no type starts no fade and returns false without running the base Begin.
			return false;
		}
		else
		{
			// Only the exact value in fades in; any other type value fades out.
			if(valueType == FADE_IN)
			{
				MgrUI.Instance.UIFadeInstance.FadeIn(time);
			}
			else
			{
				MgrUI.Instance.UIFadeInstance.FadeOut(time);
			}
		}
		
		base.Begin(context, element);

		return true;
	}

	public override bool UpdateCoroutine(ScriptContext context)
	{
		waitTime_ -= Time.deltaTime;
		// Returning false ends the wait. With a time of 0 (or no time at all), this happens on the
		// first update.
		if(waitTime_ <= 0.0f)
		{
			waitTime_ = 0f;
			return false;
		}

		return true;
	}
}
