/*
 * Wraps the text inside a script's i tag in italic rich-text markup: Begin hands the opening and
 * closing markers to the shared text manager, and End closes that span.
 */
using UnityEngine;
using Prirobex;

public class CommandItalic : CommandBase
{
	public CommandItalic() : base()
	{
	}

	public override string GetTagName()
	{
		return TAG_NAME;
	}
	
	public override bool Begin(ScriptContext context, CommandElement element)
	{
		MgrTextScript.Instance.CmdTextMgr.StartRichText(OPEN_ITALIC, CLOSE_ITALIC);
		
		return base.Begin(context, element);
	}
	
	public override bool End(ScriptContext context, CommandElement element)
	{
		// Closes the span opened in Begin, so each i tag's Begin and End must pair up.
		MgrTextScript.Instance.CmdTextMgr.EndRichText();
		
		return base.End(context, element);
	}
	
	private const string TAG_NAME = "i";
	private const string OPEN_ITALIC = "<i>";
	private const string CLOSE_ITALIC = "</i>";
}
