/*
 * Calls ScriptConfig.LoadingEnd, starts a 0.5-second fade out and holds the script until the
 * fade's completion callback clears fadeOut.
 */
using UnityEngine;
using Prirobex;

public class CommandLoadingEnd : CommandBase
{
    private bool fadeOut = true;

    public override string GetTagName()
    {
        return "loadingEnd";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {

        SingletonMonoBehaviour<ScriptConfig>.Instance.LoadingEnd();

        // Set before the fade starts, so the wait covers this fade.
        fadeOut = true;
        Fade.Instance.FadeOut( 0.5f, () =>
        {
            fadeOut = false;
        } );


        base.Begin( context, element );
        return true;
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        return fadeOut;
    }
}
