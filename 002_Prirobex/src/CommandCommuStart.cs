/*
 * Handles the commuStart tag by calling ScriptConfig.CommuStart once in Begin, with no per-frame
 * step of its own.
 */
using UnityEngine;
using Prirobex;

public class CommandCommuStart : CommandBase
{
    public override string GetTagName()
    {
        return "commuStart";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.CommuStart();

        base.Begin( context, element );
        return false;
    }
}
