/*
 * Jumps to an ending label chosen by UserData.FavorRank. Rank 0, 1 or 2 selects BadEnd, NormalEnd
 * or PerfectEnd, so the rank must stay within 0 to 2.
 */
using UnityEngine;
using Prirobex;

public class CommandEndingJump : CommandBase
{
    public override string GetTagName()
    {
        return "endingJump";
    }
    public override bool Begin( ScriptContext context, CommandElement element )
    {
        string[] tags = 
        {
             "BadEnd",
             "NormalEnd",
             "PerfectEnd"
        };

        int favorRank = SingletonMonoBehaviour<UserData>.Instance.FavorRank();
        this.ScriptJump( context, tags[ favorRank ] );
        base.Begin( context, element );
        return false;
    }
}
