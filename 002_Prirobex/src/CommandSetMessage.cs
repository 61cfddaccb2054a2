/*
 * Registers a Msg in ScriptConfig.msgDic under the key attribute. The Msg holds the voice id,
 * text, animation and face that the waiting commands later play by key.
 */
using UnityEngine;
using Prirobex;

public class CommandSetMessage : CommandBase
{
    public override string GetTagName()
    {
        return "setMessage";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        string key = element.GetValue( "key" ) as string;
        string voice = element.GetValue( "voice" ) as string;
        string msg = element.GetValue( "msg" ) as string;
        string anime = string.Empty;
        // anime and face default to empty, which the playing commands treat as no crossfade.
        if( element.HasElementName( "anime" ) )
        {
            anime = element.GetValue( "anime" ) as string;
        }
        string face = string.Empty;
        if( element.HasElementName( "face" ) )
        {
            face = element.GetValue( "face" ) as string;
        }

        // '@' marks a line break in script text. The voice and msg attributes must be present,
        // since Replace and ToUpper throw on null.
        msg = msg.Replace( '@', '\n' );

        int id = MgrVoice.Instance.EnumNameToInt( voice.ToUpper() );
        info.msgDic.Add( key, new ScriptConfig.Msg( id, msg, anime, face ) );

        base.Begin( context, element );
        return false;
    }
}
