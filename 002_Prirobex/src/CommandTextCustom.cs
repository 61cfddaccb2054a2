/*
 * Sends the script's current line straight to MgrUI's text delegate, when one is set, and finishes
 * the update at once.
 */
using Prirobex;
using UnityEngine;

public class CommandTextCustom : CommandText
{
    public override bool UpdateCoroutine( ScriptContext context )
    {
        if( MgrUI.Instance.DrawTextFunc != null )
        {
            MgrUI.Instance.DrawTextFunc(context.CurrentLine, string.Empty);
        }
        

        return false;
    }
}
