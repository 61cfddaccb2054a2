/*
 * Wraps script text in a color rich-text span whose colour comes from the tag's value. Begin opens
 * the span through the shared text manager, and End closes it.
 */
using UnityEngine;
using Prirobex;

public class CommandColor : CommandBase
{
	public CommandColor() : base()
	{
	}
	
	public override string GetTagName()
	{
		return TAG_NAME;
	}
	
	public override bool Begin(ScriptContext context, CommandElement element)
	{
		string value = element.GetValue(null) as string;
		// When the value is missing or empty, no span is opened.
		if(!string.IsNullOrEmpty(value))
		{
			// A value such as red is placed into the format, giving the opening marker
			// <color="red">.
			MgrTextScript.Instance.CmdTextMgr.StartRichText(string.Format(OPEN_COLOR, value), CLOSE_COLOR);
		}
		
		return base.Begin(context, element);
	}
	
	public override bool End(ScriptContext context, CommandElement element)
	{
		MgrTextScript.Instance.CmdTextMgr.EndRichText();
		
		return base.End(context, element);
	}
	
	private const string TAG_NAME = "color";
	private const string OPEN_COLOR = "<color=\"{0}\">";
	private const string CLOSE_COLOR = "</color>";
}
