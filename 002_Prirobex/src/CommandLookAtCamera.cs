/*
 * Turns camera-facing on or off through ScriptConfig.SetLookingCamera, with a transition time.
 */
using UnityEngine;
using Prirobex;

public class CommandLookAtCamera : CommandBase
{
    public override string GetTagName()
    {
        return "lookAtCamera";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        bool look = false;
        // The flag is on only for the exact string "YES"; a missing flag turns it off.
        if( element.HasElementName( "flag" ) )
        {
            string str = element.GetValue( "flag" ) as string;
            look = ( str == "YES" ) ? true : false;
        }

        float time = 0.5f;
        // Without a time attribute, the time is 0.5 seconds.
        if( element.GetTime( ref time ) == false )
        {
            time = 0.5f;
        }

        SingletonMonoBehaviour<ScriptConfig>.Instance.SetLookingCamera( look, time );
        
        base.Begin( context, element );
        return false;
    }
}
