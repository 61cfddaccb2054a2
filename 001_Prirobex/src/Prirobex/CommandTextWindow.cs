/*
 * The "text-window" command shows or hides the UI window from its visible attribute and finishes
 * within Begin.
 */
using UnityEngine;

namespace Prirobex
{
	public class CommandTextWindow : CommandBase
	{
		public CommandTextWindow ()
		{
		}

		public override string GetTagName()
		{
			return "text-window";
		}
		
		public override bool Begin( ScriptContext context, CommandElement element )
		{
			base.Begin( context, element );
			string visible = element.GetValue( "visible" ) as string;
			// A nonzero integer shows the window and zero hides it; for example, visible="1" shows
			// it.
			int visibleFlag = (int)ObjectUtility.TryParse<int>( visible );
			MgrUI.Instance.VisibleWindow( visibleFlag == 0 ? false : true );
			return false;
		}

	}
}
