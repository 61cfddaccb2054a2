/*
 * Shows the plain text command, whose empty tag name BeginCall logs as "text". Begin takes the
 * element's main value as the text to show, logs it with the current speaker and hands it to the
 * shared text manager. UpdateCoroutine then lets the manager consume requestText_ by reference
 * each frame until it is empty. A key press outside full-auto mode, or read-skip, flushes the rest
 * at once and ends the command.
 */
namespace Prirobex
{
	public class CommandText : CommandBase
	{
		protected CommandTextManager cmdTextMgr_;
		protected string requestText_ = string.Empty;

		public CommandText ()
		{
		}

		public override string GetTagName() 
		{
			return string.Empty;
		}

		protected string RequestText 
		{
			get { return requestText_; }
			// Assigning through the property adds a log entry, while the manager methods write
			// requestText_ by ref, so consumed text is not logged again.
			set 
			{
				requestText_ = value;
				if( ! string.IsNullOrEmpty( value ) && cmdTextMgr_ != null )
				{
					cmdTextMgr_.AddLog( new string[]{ value, cmdTextMgr_.TalkName } );
				}
			}
		}

		protected bool IsUpdateContinue()
		{
			if( ! string.IsNullOrEmpty( RequestText ) )
			{
				return true;
			}
			return false;
		}

		protected virtual bool OnInitializeText( CommandElement element )
		{
			string text = element.GetValue() as string;
			if( ! string.IsNullOrEmpty( text ) )
			{
				RequestText = text;
				// When a key is already down as the text starts, the whole text is shown and the
				// command ends with no update phase.
				if( ! MgrTextScript.Instance.FullAuto && MgrInput.AnyKey )
				{
					cmdTextMgr_.Flush( ref requestText_ );
					return false;
				}
				return true;
			}
			else
			{
				// An empty text element clears the displayed text instead.
				if( cmdTextMgr_ != null )
				{
					cmdTextMgr_.ClearText();
				}
			}
			return false;
		}

		public override bool Begin( ScriptContext context, CommandElement element )
		{
			if( cmdTextMgr_ == null )
			{
				cmdTextMgr_ = MgrTextScript.Instance.CmdTextMgr;
			}
			base.Begin( context, element );
			return OnInitializeText( element );
		}

		public override bool UpdateCoroutine( ScriptContext context ) 
		{
			if( cmdTextMgr_ == null )
			{
				return false;
			}
			if( MgrTextScript.Instance.ReadSkip )
			{
				// Read-skip flushes with false as the second argument, unlike the key-press flush.
				cmdTextMgr_.Flush( ref requestText_, false );
				return false;
			}
			if( ! MgrTextScript.Instance.FullAuto && MgrInput.AnyKey )
			{
				cmdTextMgr_.Flush( ref requestText_ );
				return false;
			}
			cmdTextMgr_.Update( ref requestText_ );
			// The command continues only while text remains after this frame's update.
			return IsUpdateContinue();
		}
	}
}
