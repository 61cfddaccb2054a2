/*
 * Handles the deleteLoadModel tag by calling ClearObject on ScriptConfig's MainScene once in
 * Begin, with no per-frame step of its own.
 */
using UnityEngine;
using Prirobex;

public class CommandDeleteLoadModel : CommandBase
{
    public override string GetTagName()
    {
        return "deleteLoadModel";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.MainScene.ClearObject();

        base.Begin( context, element );
        return false;
    }
}
