/*
 * Registers a named position and rotation in ScriptConfig.coordDic for the loadModel command's key
 * attribute. The tag is spelled SetPosition, with a capital S.
 */
using UnityEngine;
using Prirobex;

public class CommandSetPosition : CommandBase
{
    public override string GetTagName()
    {
        return "SetPosition";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        string key = element.GetValue( "key" ) as string;
        Vector3 pos = GetVector( "pos", element ); ;
        Vector3 rot = GetVector( "rot", element ); ;

        info.coordDic.Add( key, new ScriptConfig.Coord( pos, rot ) );

        base.Begin( context, element );
        return false;
    }

    Vector3 GetVector( string key, CommandElement element )
    {
        // A missing or empty pos or rot attribute gives Vector3.zero; a non-empty one is parsed by
        // StringUtility.SplitCSV.
        if( element.HasElementName( key ) == false )
        {
            return Vector3.zero;
        }

        string str = element.GetValue( key ) as string;
        if( string.IsNullOrEmpty( str ) == false )
        {
            return ( Vector3 )StringUtility.SplitCSV<Vector3>( str );
        }

        return Vector3.zero;
    }
}
