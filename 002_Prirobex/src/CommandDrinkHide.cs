/*
 * Handles the drinkHide tag by calling ScriptConfig.DrinkHide once in Begin, with no per-frame
 * step of its own.
 */
using UnityEngine;
using Prirobex;

public class CommandDrinkHide : CommandBase
{
    public override string GetTagName()
    {
        return "drinkHide";
    }
    public override bool Begin( ScriptContext context, CommandElement element )
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.DrinkHide();
        base.Begin( context, element );
        return false;
    }
}
