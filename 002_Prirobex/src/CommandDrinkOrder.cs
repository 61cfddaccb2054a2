/*
 * Shows the drink menu and holds the script while the static orderWait flag is true, running the
 * same idle cycle as the commuWait command. After 30 seconds the Msg under msgKey is voiced with
 * lip sync, subtitle, pose and face, and 30 seconds after that the MenuHelp text appears and a
 * random reaction key is chosen. When orderWait turns false, it jumps to the label of the chosen
 * drink, stops all voices and clears the help text.
 */
using UnityEngine;
using Prirobex;

public class CommandDrinkOrder : CommandBase
{
    public static bool orderWait;

    private System.WeakReference voice;

    private bool voicePlay;
    /// <summary>
    /// Here help is not a script attribute. It is the flag for the second countdown and is set when
    /// the prompt voice starts.
    /// </summary>
    private bool help;
    private const float WAIT_TIME = 30.0f;
    private float waitTime_ = WAIT_TIME;
    private string msgKey = string.Empty;

    public override string GetTagName()
    {
        return "drinkOrder";
    }

    public override bool Begin( ScriptContext context, CommandElement element )
    {
        orderWait = true;
        voicePlay = false;
        help = false;
        waitTime_ = WAIT_TIME;
        msgKey = "hellp_01";
        SingletonMonoBehaviour<ScriptConfig>.Instance.MenuShow();
        base.Begin( context, element );

        return true;
    }
    public override bool UpdateCoroutine( ScriptContext context )
    {
        if( orderWait )
        {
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
                    MgrUI.Instance.DrawTextFunc( string.Empty, string.Empty );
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
                    help = true;
                    // Resetting the timer here starts the MenuHelp countdown when the voice
                    // starts, alongside the wait for it to end.
                    waitTime_ = WAIT_TIME;
                }
            }
            // ボイス再生終了待ち
            else if( voice != null )
            {
                AudioController ac = voice.Target as AudioController;
                // If the weakly held AudioController is gone, ac is null, and pose, face and lip
                // sync are not reset here.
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
            if( help )
            {
                waitTime_ -= Time.deltaTime;
                if( waitTime_ <= 0.0f )
                {
                    SingletonMonoBehaviour<ScriptConfig>.Instance.HelpText( MgrLocalization.Instance.Get( "MenuHelp" ) );
                    help = false;
                    voicePlay = false;

                    // ScriptConfig.reactionExclusion is shared with the commuWait command, so
                    // reactions used there are also skipped here. It is cleared once all 7 are
                    // used.
                    var info = SingletonMonoBehaviour<ScriptConfig>.Instance;
                    int max = 7; // ヘルプの個数 
                    if( info.reactionExclusion.Count == max )
                    {
                        info.reactionExclusion.Clear();
                    }

                    // Keeps drawing until an index not yet used turns up; for example, r = 0 gives
                    // "reaction_01".
                    while( true )
                    {
                        int r = Random.Range( 0, max );
                        if( info.reactionExclusion.Contains( r ) == true )
                        {
                            continue;
                        }

                        info.reactionExclusion.Add( r );
                        msgKey = string.Format( "reaction_{0:00}", r + 1 );
                        break;
                    }
                }
            }

            return true;
        }

        string[] tags = new string[]
        {
            "hotCoffee",
            "iceCoffee",
            "milkTea",
        };
        // DrinkNumber must be 0, 1 or 2; for example, 1 jumps to "iceCoffee".
        string tag = tags[ SingletonMonoBehaviour<ScriptConfig>.Instance.DrinkNumber ];
        this.ScriptJump( context, tag );

        MgrVoice.Instance.StopAll( 0.0f );
        SingletonMonoBehaviour<ScriptConfig>.Instance.HelpText( string.Empty );
        return false;
    }
}
