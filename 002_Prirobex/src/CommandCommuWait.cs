/*
 * Holds the script while the static commuWait flag is true. If help is on, it runs an idle prompt
 * cycle: 30 seconds after Begin it plays the Msg under msgKey with lip sync, subtitle, pose and
 * face, and 30 seconds after that it shows the DrinkHelp text and picks a random reaction key, so
 * the two alternate. When commuWait turns false and help was on, it stops voices, enables looking
 * away and clears the help text.
 */
using UnityEngine;
using Prirobex;

public class CommandCommuWait : CommandBase
{
    /// <summary>
    /// Shared across instances; UpdateCoroutine keeps returning true for as long as it is true.
    /// </summary>
    public static bool commuWait;

    private System.WeakReference voice;

    private string msgKey = string.Empty;
    /// <summary>
    /// voicePlay marks that the current prompt voice has been started, and countDown marks the
    /// second 30-second timer that leads to the help text.
    /// </summary>
    private bool voicePlay;
    private bool help;
    private bool countDown;

    private const float WAIT_TIME = 30.0f;
    private float waitTime_ = WAIT_TIME;

    public override string GetTagName()
    {
        return "commuWait";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        commuWait = true;
        voicePlay = false;
        countDown = false;
        waitTime_ = WAIT_TIME;
        msgKey = "hellp_02";
        help = true;
        // help defaults to true. When the attribute is present, only the exact string "YES" keeps
        // it on, so "yes" or any other value turns the prompts off.
        if( element.HasElementName( "help" ) )
        {
            string help_str = element.GetValue( "help" ) as string;
            help = ( help_str == "YES" ) ? true : false;

        }

        base.Begin( context, element );
        return true;
    }

    public override bool UpdateCoroutine( ScriptContext context )
    {
        if( commuWait )
        {
            if( !help )
            {
                return true;
            }

            // 一番最初のヘルプ表示
            if( !voicePlay )
            {
                waitTime_ -= Time.deltaTime;
                if( waitTime_ <= 0.0f )
                {
                    Audio3DSettings audioSetting = SingletonMonoBehaviour<ScriptConfig>.Instance.AudioSetting;
                    ScriptConfig.Msg msg = SingletonMonoBehaviour<ScriptConfig>.Instance.msgDic[ msgKey ];
                    voice = MgrVoice.Instance.Play3D( msg.voice_id, 0, 0, audioSetting );
                    SingletonMonoBehaviour<ScriptConfig>.Instance.LipSyncStart( voice );
                    MgrUI.Instance.DrawTextFunc( msg.msg, string.Empty );

                    if( string.IsNullOrEmpty( msg.anim ) == false )
                    {
                        SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( msg.anim, 0.3f, 0 );
                    }
                    if( string.IsNullOrEmpty( msg.face ) == false )
                    {
                        SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( msg.face, 0.3f, 1 );
                    }

                    voicePlay = true;
                    countDown = true;
                    // The timer is reset as the voice starts, so the help-text countdown below
                    // begins with the voice, not when it ends, and it runs in the same frames as
                    // the wait for the voice.
                    waitTime_ = WAIT_TIME;
                }
            }
            // ボイス再生終了待ち
            else if( voice != null )
            {
                AudioController ac = voice.Target as AudioController;
                // The voice is held weakly. If the AudioController is gone, ac is null and this
                // reset does not run.
                if( ac != null && ac.IsPlaying == false )
                {
                    voice = null;
                    SingletonMonoBehaviour<ScriptConfig>.Instance.LipSyncStop();
                    MgrUI.Instance.DrawTextFunc( string.Empty, string.Empty );

                    // ポーズ・表情リセット
                    SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "POSE01", 0.5f, 0 );
                    SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim.CrossFadeInFixedTime( "FACE01", 0.5f, 1 );
                }
            }

            // ボイス再生終了後にもう一回ヘルプ表示
            if( countDown )
            {
                waitTime_ -= Time.deltaTime;
                if( waitTime_ <= 0.0f )
                {
                    SingletonMonoBehaviour<ScriptConfig>.Instance.HelpText( MgrLocalization.Instance.Get( "DrinkHelp" ) );
                    countDown = false;
                    voicePlay = false;

                    var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
                    int max = 7; // ヘルプの個数 
                    // Draws without repeats. The list is emptied once all 7 reaction indices are
                    // used, so the loop ends as long as the list holds only distinct values from 0
                    // to 6.
                    if( info.reactionExclusion.Count == max )
                    {
                        info.reactionExclusion.Clear();
                    }

                    while( true )
                    {
                        int r = Random.Range( 0, max );
                        if( info.reactionExclusion.Contains( r ) == true )
                        {
                            continue;
                        }

                        info.reactionExclusion.Add( r );
                        // For example, r = 2 gives "reaction_03", the key the next prompt voice is
                        // read from.
                        msgKey = string.Format( "reaction_{0:00}", r + 1 );
                        break;
                    }
                }
            }

            return true;
        }

        if( help )
        {
            MgrVoice.Instance.StopAll( 0.0f );
            SingletonMonoBehaviour<ScriptConfig>.Instance.lookAway = ScriptConfig.LookAwayState.Enable;
            SingletonMonoBehaviour<ScriptConfig>.Instance.HelpText( string.Empty );
        }

        return false;
    }
}
