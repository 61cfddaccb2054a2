/*
 * Plays a greeting line matched to the favor rank through CommandVoice3D, like the farewell
 * command, but checks two fixed cases first. If retryHelloFlag is 1, it shows helloDic[3][0] with
 * vo_hello_d_01. Otherwise, if the saved time is over 24 hours old, it shows helloDic[4][0] with
 * vo_hello_d_02. Neither fixed case picks a random line or sets a pose. After the voice finishes,
 * rank 0 resets pose and face, and rank 1 resets the face.
 */
using UnityEngine;
using Prirobex;

public class CommandRandomHello : CommandVoice3D
{
    public override string GetTagName()
    {
        return "randomHello";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {

        var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
        int favorRank = SingletonMonoBehaviour<UserData>.Instance.FavorRank();
        int max = info.helloDic[ favorRank ].Count;
        int r = 0;

        // ゆーれい対応
        if( info.retryHelloFlag == 1)
        {
            // Moving the flag to 3 keeps this branch from running again while it stays 3.
            info.retryHelloFlag = 3;
            MgrUI.Instance.DrawTextFunc( info.helloDic[ 3 ][ 0 ], string.Empty );
            element.Add( "src", "vo_hello_d_01" );
            return base.Begin( context, element );
        }
        else if( SingletonMonoBehaviour<UserData>.Instance.LocalSaveBlock.Time < System.DateTime.Now.AddHours( -24 ) )
        {
            // Reached only when the retry case did not apply. For example, a save time 25 hours
            // ago is earlier than Now minus 24 hours, so this fixed line is used.
            MgrUI.Instance.DrawTextFunc( info.helloDic[ 4 ][ 0 ], string.Empty );
            element.Add( "src", "vo_hello_d_02" );
            return base.Begin( context, element );
        }

        // helloExclusion works per rank like the farewell lists: it is cleared once all indices
        // for the rank have been used.
        if( info.helloExclusion[ favorRank ].Count == max )
        {
            info.helloExclusion[ favorRank ].Clear();
        }

        while( true )
        {
            r = Random.Range( 0, max );
            if( info.helloExclusion[ favorRank ].Contains( r ) == true )
            {
                continue;
            }

            info.helloExclusion[ favorRank ].Add( r );
            break;
        }

        // ポーズ・表情指定
        if( favorRank == 0 )
        {
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "hello_a01", 0.3f, 0 );
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE10", 0.3f, 1 );
        }
        else if( favorRank == 1 )
        {
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "POSE11", 0.3f, 0 );
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE02", 0.3f, 1 );
        }
        else if( favorRank == 2 )
        {
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "hello_b01", 0.3f, 0 );
            SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE02", 0.3f, 1 );
        }


        MgrUI.Instance.DrawTextFunc( info.helloDic[ favorRank ][ r ], string.Empty );

        string[] strs = 
        {
            "vo_hello_a_{0:00}",
            "vo_hello_b_{0:00}",
            "vo_hello_c_{0:00}"
        };

        // For example, rank 2 with r = 0 gives "vo_hello_c_01".
        element.Add( "src", string.Format( strs[ favorRank ], r + 1 ) );

        return base.Begin( context, element );
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        bool ret = base.UpdateCoroutine( context );
        if( ret == false )
        {
            int favorRank = SingletonMonoBehaviour<UserData>.Instance.FavorRank();
            if( favorRank == 0 )
            {
                SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "POSE01", 0.3f, 0 );
                SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE01", 0.3f, 1 );
            }
            else if( favorRank == 1 )
            {
                SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE01", 0.3f, 1 );
            }
            else if( favorRank == 2 )
            {
            }
        }

        return ret;
    }
}
