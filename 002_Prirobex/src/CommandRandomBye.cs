/*
 * Plays a farewell line matched to the favor rank. Begin picks a random line from byeDic for that
 * rank without repeats, sets pose and face, shows the text, and adds a matching src voice name to
 * the element before passing it to CommandVoice3D. When the base update reports it is finished,
 * the pose or face is reset for ranks 1 and 2.
 */
using UnityEngine;
using Prirobex;

public class CommandRandomBye : CommandVoice3D
{
    public override string GetTagName()
    {
        return "randomBye";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        int favorRank = SingletonMonoBehaviour<UserData>.Instance.FavorRank();
        // byeDic for the rank needs at least one line, since index r is read from it below.
        int max = info.byeDic[ favorRank ].Count;
        int r = 0;
        // byeExclusion holds the indices already used for this rank and is emptied once all are
        // used, so every line plays once before any repeats.
        if( info.byeExclusion[ favorRank ].Count == max )
        {
            info.byeExclusion[ favorRank ].Clear();
        }

        while( true )
        {
            r = Random.Range( 0, max );
            if( info.byeExclusion[ favorRank ].Contains( r ) == true )
            {
                continue;
            }

            info.byeExclusion[ favorRank ].Add( r );
            break;
        }

        // ポーズ・表情指定
        if( favorRank == 0 )
        {
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "f02_idle_00", 0.5f, 0 );
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE10", 0.3f, 1 );
        }
        else if( favorRank == 1 )
        {
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "POSE11", 0.3f, 0 );
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE02", 0.3f, 1 );
        }
        else if( favorRank == 2 )
        {
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "f02_greet_01", 0.5f, 0 );
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE02", 0.3f, 1 );
        }


        MgrUI.Instance.DrawTextFunc( info.byeDic[ favorRank ][ r ], string.Empty );

        string[] strs = 
        {
            "vo_bye_a_{0:00}",
            "vo_bye_b_{0:00}",
            "vo_bye_c_{0:00}"
        };

        // The voice number is r + 1, matching the line shown; for example, rank 1 with r = 4 gives
        // "vo_bye_b_05".
        element.Add( "src", string.Format( strs[ favorRank ], r + 1 ) );

        return base.Begin( context, element );
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        bool ret = base.UpdateCoroutine( context );
        if(ret == false)
        {
            int favorRank = SingletonMonoBehaviour<UserData>.Instance.FavorRank();
            if( favorRank == 0 )
            {
               
            }
            else if( favorRank == 1 )
            {
                SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE01", 0.3f, 1 );
            }
            else if( favorRank == 2 )
            {
                SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "POSE06", 0.3f, 0 );
            }
        }

        return ret;
    }
}
