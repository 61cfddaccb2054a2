/*
 * Registers each option tag with the shared select manager, so that the enclosing select tag can
 * collect all of them when it ends.
 */
using UnityEngine;
using Prirobex;

/// <summary>
/// Command option.
/// </summary>
public class CommandOption : CommandBase
{
	private const string TAG_NAME = "option";

	private CommandSelectManager cmdSelectMgr_;
	private CommandSelectManager CmdSelectMgr
	{
		get
		{
			// The manager is looked up once and then kept; a null result is looked up again on the
			// next access.
			if(cmdSelectMgr_ == null)
			{
				cmdSelectMgr_ = MgrTextScript.Instance.CmdSelectMgr;
			}
			return cmdSelectMgr_;
		}
	}

	public CommandOption() : base()
	{
	}

	public override string GetTagName()
	{
		return TAG_NAME;
	}

	public override bool Begin(ScriptContext context, CommandElement element)
	{
		// The base Begin runs before the element is added, and its result is returned unchanged.
		bool result = base.Begin(context, element);

		if(CmdSelectMgr != null)
		{
			CmdSelectMgr.Add(element);
		}
		
		return result;
	}
}
