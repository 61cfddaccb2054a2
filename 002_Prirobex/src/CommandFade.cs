/*
 * Starts a fade in or out of the given length and holds the script for that many seconds.
 */
using UnityEngine;
using Prirobex;

public class CommandFade : CommandBase
{

    float waitTime_;

    public override string GetTagName()
    {
        return "fade";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        float time = 0.0f;
        // A missing time counts as 0, which ends the wait on the first update.
        if( element.GetTime( ref time ) == false )
        {
            time = 0.0f;
        }
        waitTime_ = time;

        string type = string.Empty;
        // Without a type attribute, Begin returns false before starting any fade or calling
        // base.Begin.
        if( element.GetType( ref type ) == false )
        {
            return false;
        }

        // Only "in" fades in; any other type fades out.
        if( type == "in")
        {
            Fade.Instance.FadeIn( time );
        }
        else
        {
            Fade.Instance.FadeOut( time );
        }
        
        base.Begin( context, element );
        return true;
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        waitTime_ -= Time.deltaTime;
        if(waitTime_ <= 0.0f)
        {
            waitTime_ = 0.0f;
            return false;
        }

        return true;
    }
}
