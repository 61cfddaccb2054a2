/*
 * Wraps text in a rich-text size tag while the "size" command is open: Begin pushes an opening tag
 * built from the command's main value, paired with its closing tag, and End pops it.
 */
using UnityEngine;

public class CommandTextSize : Prirobex.CommandBase
{
	public CommandTextSize ()
	{
	}

	public override string GetTagName()
	{
		return "size";
	}
	
	public override bool Begin( Prirobex.ScriptContext context, Prirobex.CommandElement element )
	{
		string size = element.GetValue() as string;
		if( ! string.IsNullOrEmpty( size ) )
		{
			// Example: a main value of 20 gives the opening tag <size="20"> paired with </size>.
			Prirobex.MgrTextScript.Instance.CmdTextMgr.StartRichText( string.Format( "<size=\"{0}\">", size ), "</size>" );
		}
		return base.Begin( context, element );
	}

    public override bool End( Prirobex.ScriptContext context, Prirobex.CommandElement element )
    {
        Prirobex.MgrTextScript.Instance.CmdTextMgr.EndRichText();
        return base.End( context, element );
    }
}
