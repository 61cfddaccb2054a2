/*
 * Brackets a group of option tags. Begin clears the shared select manager, the options inside add
 * themselves to it, and End passes every collected object to the text manager in a single call.
 */
using UnityEngine;
using Prirobex;

/// <summary>
/// Command select.
/// </summary>
public class CommandSelect : CommandBase
{
	private const string TAG_NAME = "select";

	public CommandSelect() : base()
	{
	}

	public override string GetTagName()
	{
		return TAG_NAME;
	}

	public override bool Begin(ScriptContext context, CommandElement element)
	{
		// Reset must run first so that options from an earlier select do not carry over into this
		// one.
		MgrTextScript.Instance.CmdSelectMgr.Reset();

		return base.Begin(context, element);
	}

	public override bool End(ScriptContext context, CommandElement element)
	{
		MgrTextScript mgrText = MgrTextScript.Instance;

		object[] results = mgrText.CmdSelectMgr.GetObjects();
		mgrText.CmdTextMgr.UpdateOneShot(results);

		return base.End(context, element);
	}
}
