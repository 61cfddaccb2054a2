/*
 * Handles the commuEnd tag by calling ScriptConfig.CommuEnd once in Begin, with no per-frame step
 * of its own.
 */
using UnityEngine;
using Prirobex;

public class CommandCommuEnd : CommandBase
{
    public override string GetTagName()
    {
        return "commuEnd";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.CommuEnd();

        base.Begin( context, element );
        return false;
    }
}
