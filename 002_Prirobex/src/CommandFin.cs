/*
 * Handles the fin tag by calling ScriptConfig.Fin once in Begin, with no per-frame step of its
 * own.
 */
using UnityEngine;
using Prirobex;

public class CommandFin : CommandBase
{
    public override string GetTagName()
    {
        return "fin";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.Fin();
        
        base.Begin( context, element );
        return false;
    }
}
