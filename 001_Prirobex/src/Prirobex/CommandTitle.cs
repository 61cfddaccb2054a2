/*
 * The "title" command only returns the base result, so it does nothing beyond the logging in
 * BeginCall and ends at once.
 */
using UnityEngine;

namespace Prirobex
{
	public class CommandTitle : CommandBase
	{
		public CommandTitle ()
		{
		}
		
		public override string GetTagName()
		{
			return "title";
		}
		
		public override bool Begin( ScriptContext context, CommandElement element )
		{
			return base.Begin( context, element );
		}
	}
}
