/*
 * Loads and instantiates a prefab from the path attribute and places it at a stored or inline
 * position. The script is held until the asynchronous load has finished.
 */
using UnityEngine;
using Prirobex;

public class CommandLoadModel : CommandBase
{
    /// <summary>
    /// Set in Begin and cleared by the load callback. UpdateCoroutine returns it, so the wait lasts
    /// until the object exists.
    /// </summary>
    private bool loading;

    public override string GetTagName()
    {
        return "loadModel";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        ScriptConfig info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        string path = element.GetValue( "path" ) as string;
        string coordKey = string.Empty;
        if( element.HasElementName( "key" ) )
        {
            coordKey = element.GetValue( "key" ) as string;
        }

        Vector3 pos;
        Vector3 rot;
        // A key attribute takes the coordinates registered by a SetPosition command under that
        // key. Otherwise pos and rot come from the element and default to zero.
        if( string.IsNullOrEmpty( coordKey ) )
        {
            pos = GetVector( "pos", element );
            rot = GetVector( "rot", element );
        }
        else
        {
            pos = info.coordDic[ coordKey ].pos;
            rot = info.coordDic[ coordKey ].rot;
        }


        
        loading = true;

        MgrResource.Instance.LoadAndInstantiateAsync( path, (asset) =>
          {
              // The captured pos and rot become the local position and local Euler angles before
              // ScriptConfig.AddObject receives the object.
              GameObject obj = asset as GameObject;
                  obj.transform.localPosition = pos;
                  obj.transform.localEulerAngles = rot;
              SingletonMonoBehaviour<ScriptConfig>.Instance.AddObject( obj );
              loading = false;
          }, false );

        base.Begin( context, element );
        return true;
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        return loading;
    }

    Vector3 GetVector( string key, CommandElement element )
    {
        // A missing or empty attribute yields Vector3.zero.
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
