/*
 * Drives one command by hand, one step per Update call: an optional EndCall first, then BeginCall,
 * then UpdateCall on every later call. With cmdEnd true, call one ends the command, call two
 * begins it again and later calls update it, each returning that step's result.
 */
namespace Prirobex
{
	public class CommandInterrupt
	{
		public CommandInterrupt( CommandBase cmd, CommandElement element, bool cmdEnd = false )
		{
			cmd_ = cmd;
			element_ = element;
			callEnd_ = cmdEnd;
		}

		public bool Update( ScriptContext context )
		{
			if( cmd_ == null || element_ == null )
			{
				return false;
			}
			if( callEnd_ )
			{
				callEnd_ = ! callEnd_;
				return cmd_.EndCall( context, element_ );
			}
			if( callBegin_ )
			{
				callBegin_ = ! callBegin_;
				return cmd_.BeginCall( context, element_ );
			}
			return cmd_.UpdateCall( context );
		}

		private bool callEnd_;
		private CommandBase cmd_;
		private CommandElement element_;
		private bool callBegin_ = true;
	}
}
