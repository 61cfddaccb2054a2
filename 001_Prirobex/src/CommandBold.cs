/*
 * Wraps the text inside a script's b tag in bold rich-text markup: Begin hands the opening and
 * closing markers to the shared text manager, and End closes that span before the base handling
 * runs.
 */
using UnityEngine;
using Prirobex;

public class CommandBold : CommandBase
{
	public CommandBold() : base()
	{
	}

	public override string GetTagName()
	{
		return TAG_NAME;
	}
	
	public override bool Begin(ScriptContext context, CommandElement element)
	{
		MgrTextScript.Instance.CmdTextMgr.StartRichText(OPEN_BOLD, CLOSE_BOLD);

		return base.Begin(context, element);
	}
	
	public override bool End(ScriptContext context, CommandElement element)
	{
		// Closes the span opened in Begin, so Begin and End must pair up for each b tag.
		MgrTextScript.Instance.CmdTextMgr.EndRichText();
		
		return base.End(context, element);
	}
	
	private const string TAG_NAME = "b";
	private const string OPEN_BOLD = "<b>";
	private const string CLOSE_BOLD = "</b>";
}
