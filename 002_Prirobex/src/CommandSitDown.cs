/*
 * Handles the sitDown tag by calling ScriptConfig.SitDown once in Begin, with no per-frame step of
 * its own.
 */
using UnityEngine;
using Prirobex;

public class CommandSitDown : CommandBase
{
    public override string GetTagName()
    {
        return "sitDown";
    }
    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.SitDown();

        base.Begin( context, element );
        return false;
    }
}
