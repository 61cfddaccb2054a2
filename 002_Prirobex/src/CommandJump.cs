/*
 * Jumps to the label in the tag attribute, and does nothing when that value is null or empty.
 */
using UnityEngine;
using Prirobex;

public class CommandJump : CommandBase
{
    public override string GetTagName()
    {
        return "jump";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        string jumpTag = element.GetValue( "tag" ) as string;
        if( string.IsNullOrEmpty( jumpTag ) == false )
        {
            // A jump to commu3 is redirected to commuEnd when IncreasedFavor is exactly -2, for
            // example after two choices that each added -1.
            if( jumpTag == "commu3" && SingletonMonoBehaviour<ScriptConfig>.Instance.IncreasedFavor == -2 )
            {
                this.ScriptJump( context, "commuEnd" );
            }
            else
            {
                this.ScriptJump( context, jumpTag );
            }
        }

        base.Begin( context, element );
        return false;
    }
}
