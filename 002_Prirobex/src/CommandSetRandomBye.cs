/*
 * Adds a farewell line to ScriptConfig.byeDic for the randomBye command, with '@' turned into line
 * breaks.
 */
using UnityEngine;
using Prirobex;

public class CommandSetRandomBye : CommandBase
{
    public override string GetTagName()
    {
        return "setRandomBye";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        int type = ( int )ObjectUtility.TryParse<int>( element.GetValue( "type" ) as string );
        if( element.HasElementName( "msg" ) )
        {
            string msg = element.GetValue( "msg" ) as string;
            msg = msg.Replace( '@', '\n' );
            // type is 1-based, so type 1 fills byeDic[0], the list used at favor rank 0.
            info.byeDic[ type - 1 ].Add( msg );
        }
        

        base.Begin( context, element );
        return false;
    }
}
