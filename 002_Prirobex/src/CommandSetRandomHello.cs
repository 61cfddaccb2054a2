/*
 * Adds a greeting line to ScriptConfig.helloDic, with '@' turned into line breaks; without a msg
 * attribute, nothing is added.
 */
using UnityEngine;
using Prirobex;

public class CommandSetRandomHello : CommandBase
{
    public override string GetTagName()
    {
        return "setRandomHello";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        int type = ( int )ObjectUtility.TryParse<int>( element.GetValue( "type" ) as string );
        if( element.HasElementName( "msg" ) )
        {
            string msg = element.GetValue( "msg" ) as string;
            msg = msg.Replace( '@', '\n' );
            // type is 1-based. Types 1 to 3 fill the rank lists, and types 4 and 5 fill
            // helloDic[3] and helloDic[4] for the fixed greetings.
            info.helloDic[ type - 1 ].Add( msg );
        }

        base.Begin( context, element );
        return false;
    }
}
