/*
 * Handles the retry tag by calling ScriptConfig.Retry once in Begin, with no per-frame step of its
 * own.
 */
using UnityEngine;
using Prirobex;

public class CommandRetry : CommandBase
{
    public override string GetTagName()
    {
        return "retry";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.Retry();

        base.Begin( context, element );
        return false;
    }
}
