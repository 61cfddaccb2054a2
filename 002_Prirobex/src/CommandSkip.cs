/*
 * Raises the static skipEnable flag when the skip command begins and lowers it again in End.
 */
using UnityEngine;
using Prirobex;

public class CommandSkip : CommandBase
{
    /// <summary>
    /// Shared by every instance and starts false.
    /// </summary>
    public static bool skipEnable = false;

    public override string GetTagName()
    {
        return "skip";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        skipEnable = true;
        base.Begin( context, element );
        return false;
    }

    public override bool End( ScriptContext context, CommandElement element )
    {
        skipEnable = false;
        return base.End( context, element );
    }
}
