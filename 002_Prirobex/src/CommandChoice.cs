/*
 * Runs a three-way choice. Begin raises the static replyWait flag, opens the choice and stores one
 * favor delta for each answer. UpdateCoroutine then waits until replyWait is false, jumps to the
 * chosen answer's label and adds that answer's delta to both favor totals.
 */
using UnityEngine;
using Prirobex;

public class CommandChoice : CommandBase
{
    public static bool replyWait;
    private int[] favor;
    public override string GetTagName()
    {
        return "choice";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        replyWait = true;
        SingletonMonoBehaviour<ScriptConfig>.Instance.Choice();

        favor = new int[ 3 ];
        favor[ 0 ] = ( int )ObjectUtility.TryParse<int>( element.GetValue( "yes" ) as string );
        favor[ 1 ] = ( int )ObjectUtility.TryParse<int>( element.GetValue( "no" ) as string );
        favor[ 2 ] = ( int )ObjectUtility.TryParse<int>( element.GetValue( "through" ) as string );

        base.Begin( context, element );
        return true;
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        if( replyWait )
        {
            return true;
        }

        // ReplyType must be 0, 1 or 2. For example, with yes="2" and reply 0, the script jumps to
        // "yes" and both totals gain 2.
        int index = SingletonMonoBehaviour<ScriptConfig>.Instance.ReplyType;

        string[] tags = new string[]
        { 
            "yes", 
            "no", 
            "through" 
        };

        this.ScriptJump( context, tags[ index ] ); 

        SingletonMonoBehaviour<UserData>.Instance.FavorValue += favor[ index ];
        SingletonMonoBehaviour<ScriptConfig>.Instance.IncreasedFavor += favor[ index ];
        return false;
    }
}
