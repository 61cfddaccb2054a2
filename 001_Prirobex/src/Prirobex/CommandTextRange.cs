/*
 * Handles the "p" tag: Begin applies the element's position, speaker name and flip flags to the
 * shared text manager and clears the current text. End resets all of them, so the settings last
 * from the opening tag to its close.
 */
namespace Prirobex
{
	public class CommandTextRange : CommandBase
	{
		public CommandTextRange ()
		{
		}

		public override string GetTagName() 
		{
			return "p";
		}

		public override bool Begin( ScriptContext context, CommandElement element )
		{
			CommandTextManager mgr = MgrTextScript.Instance.CmdTextMgr;
			string pos = string.Empty;
			// A missing position or name leaves the manager's current value in place, but the
			// flips are always written, false when absent.
			if( element.GetPosition( ref pos ) )
			{
				mgr.TextPosition = pos;
			}
			else
			{
				pos = string.Empty;
			}
			string name = string.Empty;
			if( ! element.GetName( ref name ) )
			{
				name = string.Empty;
			}
			if( ! string.IsNullOrEmpty( name ) )
			{
				mgr.TalkName = name;
			}
			mgr.FlipX = element.IsFlipX;
			mgr.FlipY = element.IsFlipY;
			mgr.CurrentText = string.Empty;
			// Base Begin returns false, so this tag has no update phase.
			return base.Begin( context, element );
		}

		public override bool End( ScriptContext context, CommandElement element )
		{
			CommandTextManager mgr = MgrTextScript.Instance.CmdTextMgr;
			mgr.CurrentText = string.Empty;
			mgr.TextPosition = string.Empty;
			mgr.TalkName = string.Empty;
			mgr.FlipX = false;
			mgr.FlipY = false;
			return base.End( context, element );
		}
	}
}
