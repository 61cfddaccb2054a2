/*
 * Handles the nextDay tag by calling NextDay on ScriptConfig's MainScene once in Begin, with no
 * per-frame step of its own.
 */
using UnityEngine;
using Prirobex;

public class CommandNextDay : CommandBase
{
    public override string GetTagName()
    {
        return "nextDay";
    }
    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.MainScene.NextDay();

        base.Begin( context, element );
        return false;
    }
}
