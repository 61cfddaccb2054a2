/*
 * Runs the VR day loop. Once the goggles countdown finishes, a config script plays, then Loading
 * resets the scene and starts the text script for the current day in the chosen language. Script
 * commands and gestures call the public methods to take a drink order, open and close yes/no
 * choices, and end a day through NextDay, Retry or Fin. State is shared through the ScriptConfig
 * and UserData singletons and through static flags on the Command classes, which these methods
 * clear. Each of the three endings leaves through a fade whose callback undoes the scene's UI
 * setup and loads the title.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Prirobex;
using DebugMenu;

public class VrScene : SceneBase
{
    public GameObject cameraRoot;
    public Camera vrCamera;
    public CameraGesture gesture;
    public GameObject girl;
    public LipSyncController lipSyncController;
    public GameObject menuObject;
    public CupObject cupObject;
    public VrConfig config;
    public GogglesSetting gogglesSetting;
    public TextWindow textWindow;
    public GameObject loadingObject;
    public WaitingReply waitingReply;
    public WaitingRetry retryObject;
    public GameObject playEndObject;
    public GameObject freePlayObject;
    
    /// <summary>
    /// Seconds of looking away, added up over frames, before lookAway is switched to Start.
    /// </summary>
    const float WAIT_TIME = 5.0f;

    public int drinkNumber { get; private set; }    // 飲み物
    /// <summary>
    /// 0 for yes, 1 for no, 2 when the countdown ran out; set by TriggerYes, TriggerNo and
    /// NoReaction.
    /// </summary>
    public int replyType { get; private set; }      // 選択結果
    public bool retryWait { get; private set; } // やり直し選択中

    public GameObject houseObj { get; private set; }

    /// <summary>
    /// Objects registered through AddObject; Loading destroys and forgets all of them through
    /// ClearObject before the next day script starts.
    /// </summary>
    List<GameObject> objectList = new List<GameObject>();

    float waitTime_ = WAIT_TIME;

    /// <summary>
    /// Set once the goggles countdown reports done, so LoadConfig is started only one time.
    /// </summary>
    bool countDown;
    WeakReference script;

    // -----------------------------------------------------
    // 初期化
    // -----------------------------------------------------
    public override void OnInitialize()
    {
        var eventSystem = MgrUI.Instance.EventSystem_;
        eventSystem.gameObject.SetActive(false);
        retryWait = false;

        waitingReply.main = this;
        waitingReply.gesture = gesture;

        // -1 means no drink has been ordered yet; DrinkOrder stores the real number.
        drinkNumber = -1;

        houseObj = null;

        // MgrUIのDrawTextを設定
        MgrUI.Instance.DrawTextFunc = textWindow.DrawText;

        // メンバーを初期化
        SingletonMonoBehaviour<ScriptConfig>.Instance.Initialize();
    }


    void Start()
    {
        GvrViewer.Instance.VRModeEnabled = SingletonMonoBehaviour<UserData>.Instance.VrMode;

        SingletonMonoBehaviour<ScriptConfig>.Instance.VrCamera = cameraRoot;
        SingletonMonoBehaviour<ScriptConfig>.Instance.MainScene = this;
        SingletonMonoBehaviour<ScriptConfig>.Instance.GirlAnim = girl.GetComponent<Animator>();

        SingletonMonoBehaviour<ScriptConfig>.Instance.SetupAudio();

        MgrUI.Instance.UIFadeInstance.FadeIn(0.0f);

        TapEffect.Instance.Enable = false;

        // user data load
        SingletonMonoBehaviour<UserData>.Instance.LoadData();
        // If save flag 0 is not set after loading, user data is reset; Retry checks the same flag
        // to choose the free play ending.
        if (!SingletonMonoBehaviour<UserData>.Instance.LocalSaveBlock.IsFlag(0))
        {
            SingletonMonoBehaviour<UserData>.Instance.Reset();
        }

        gogglesSetting.SetActive(true);
        textWindow.SetActive(false);
        textWindow.SetText(string.Empty);
        waitingReply.Hide();
        config.SetConfigActive(false);
    }

    public override void OnUpdate()
    {
        if (!countDown && gogglesSetting.CountDown())
        {
            countDown = true;
            StartCoroutine(LoadConfig());
        }

        if (SingletonMonoBehaviour<ScriptConfig>.Instance.lookAway == ScriptConfig.LookAwayState.Enable)
        {
            var cam = vrCamera.transform.position;
            var target = girl.transform.position;

            // Atan2(dx, dz) gives the yaw from the camera to the girl, measured the same way as
            // Unity's y rotation: a girl 1 unit along +x and 1 along +z of the camera gives 45
            // degrees.
            var rad = Mathf.Atan2(target.x - cam.x, target.z - cam.z);
            var angle = ((float)(rad * 180.0f / System.Math.PI));

            var c = vrCamera.transform.eulerAngles.y;
            // eulerAngles.y runs 0 to 360, so it is moved into -180 to 180 to match Atan2; 300
            // becomes -60.
            if (c > 180.0f)
                c -= 360.0f;

            float diff = Mathf.Abs(c - angle);
            // Takes the short way round the circle: camera 170 and target -170 give 340, which
            // becomes 20.
            if (diff > 180.0f)
                diff = 360.0f - diff;

            // More than 60 degrees off counts as looking away. The timer is not refilled when the
            // player looks back, so glances add up to 5 seconds in total; then lookAway becomes
            // Start and the timer refills.
            if (diff > 60.0f)
            {
                waitTime_ -= Time.deltaTime;
                if (waitTime_ <= 0.0f)
                {
                    SingletonMonoBehaviour<ScriptConfig>.Instance.lookAway = ScriptConfig.LookAwayState.Start;
                    waitTime_ = WAIT_TIME;
                }
            }
        }
    }


    void BgmPlay()
    {
    }

    void BgmMute(bool value)
    {
        MgrBGM.Instance.Mute = value;
    }

    public void AddObject(GameObject obj)
    {
        objectList.Add(obj);
    }

    public void ClearObject()
    {
        foreach (var obj in objectList)
            GameObject.Destroy(obj);
        objectList.Clear();
    }

    IEnumerator LoadConfig()
    {
        loadingObject.SetActive(true);

        // Language cast to int indexes this table, so only 0 and 1 fit; 1 gives REA_CONFIG_EN.
        string[] ext = { string.Empty, "_EN" };
        int lang = (int)SingletonMonoBehaviour<UserData>.Instance.Language;
        string enumStr = "REA_CONFIG" + ext[lang];
        int id = MgrTextScript.Instance.EnumNameToInt(enumStr);
        WeakReference weakRef = MgrTextScript.Instance.Play(id);
        ScriptContext sc = weakRef.Target as ScriptContext;
        // Polls once a frame until the config script reaches its end, then starts the first
        // Loading.
        while (!sc.IsEndOfFile())
        {
            yield return null;
        }

        StartCoroutine(Loading());
        yield return null;
    }

    IEnumerator Loading()
    {
        loadingObject.SetActive(true);
        textWindow.SetText(string.Empty);
        textWindow.SetActive(true);

        retryObject.Hide();
        menuObject.SetActive(false);
        cupObject.SetActive(false, 0);

        // The config object is shown on every day except when Days equals 6.
        config.gameObject.SetActive(SingletonMonoBehaviour<UserData>.Instance.Days != 6);
        SingletonMonoBehaviour<ScriptConfig>.Instance.Reset();

        // The loading object stays up for three seconds before old objects are destroyed and the
        // day script starts; LoadingEnd hides it afterwards.
        yield return new WaitForSeconds(3.0f);
        ClearObject();
        ScriptPlay();
        yield return null;
    }

    public void LoadingEnd()
    {
        loadingObject.SetActive(false);
        GvrViewer.Instance.Recenter();
        MgrSE.Instance.Play((int)SETable.ID.SE_BELL);
    }

    void ScriptPlay()
    {
        string[] ext = { string.Empty, "_EN" };
        int lang = (int)SingletonMonoBehaviour<UserData>.Instance.Language;
        string baseEnum = "REA_DAY_{0}" + ext[lang];
        // Days counts from zero while script names count from one: Days 2 in English gives
        // REA_DAY_3_EN.
        string enumStr = string.Format(baseEnum, SingletonMonoBehaviour<UserData>.Instance.Days + 1);
        int id = MgrTextScript.Instance.EnumNameToInt(enumStr);
        script = MgrTextScript.Instance.Play(id);
        MgrTextScript.Instance.Auto = false;
        SingletonMonoBehaviour<ScriptConfig>.Instance.SetLookingCamera(false, 0.5f);

        // Each day has its own analytics flag, offset from Day1_AnalyticsFlag, so each day's event
        // is logged once per save: Days 2 logs day_3, sets the flag and writes save block 0.
        int flag = (int)SaveBlock.Flag.Day1_AnalyticsFlag + SingletonMonoBehaviour<UserData>.Instance.Days;
        if (!SingletonMonoBehaviour<UserData>.Instance.LocalSaveBlock.IsFlag(flag))
        {
            string eventName = string.Format("day_{0}", SingletonMonoBehaviour<UserData>.Instance.Days + 1);
            Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName);
            SingletonMonoBehaviour<UserData>.Instance.LocalSaveBlock.SetFlag(flag);
            MgrPlayerPrefs.Instance.SaveBlock(0);
        }
    }

    public void DrinkOrder(int num)
    {
        config.Close();
        drinkNumber = num;

        CommandDrinkOrder.orderWait = false;

        // The menu scale_out plays one second later, inside MenuHide.
        StartCoroutine(MenuHide());
    }

    IEnumerator MenuHide()
    {
        yield return new WaitForSeconds(1.0f);
        menuObject.GetComponent<Animator>().Play("scale_out");
    }

    public void CommuStart()
    {
        CommandCommuWait.commuWait = false;
        CommandWaitCustom.WaitSkip = CommandSkip.skipEnable;
        config.Close();
    }

    /// <summary>
    /// Opens a yes/no choice: the BGM is muted, the choice SE plays and WaitingReply starts its
    /// countdown; ChoiceEnd stops all SE and unmutes.
    /// </summary>
    public void ChoiceStart()
    {
        BgmMute(true);
        MgrSE.Instance.Play((int)SETable.ID.SE_CHOICE);

        waitingReply.Show();
    }

    public void ChoiceEnd()
    {
        MgrSE.Instance.StopAll(0.0f);
        BgmMute(false);

        // With replyWait cleared, later TriggerYes, TriggerNo or NoReaction calls skip the choice
        // branch until it is set again.
        CommandChoice.replyWait = false;
    }

    /// <summary>
    /// Answers yes to whichever prompt is open: a pending choice gets replyType 0, and an open
    /// retry prompt leads to Restart.
    /// </summary>
    public void TriggerYes()
    {
        if (CommandChoice.replyWait)
        {
            Debug.Log("TriggerYes");
            replyType = 0;
            ChoiceEnd();
            waitingReply.Select(WaitingReply.Reaction.Yes);
        }

        if (retryWait)
        {
            Debug.Log("TriggerYes");
            retryWait = false;
            retryObject.Select(WaitingRetry.Reaction.Yes);
            StartCoroutine(Restart());
        }
    }

    /// <summary>
    /// Answers no: a pending choice gets replyType 1, and a retry prompt leads to PlayEnd and the
    /// title.
    /// </summary>
    public void TriggerNo()
    {
        if (CommandChoice.replyWait)
        {
            Debug.Log("TriggerNo");
            replyType = 1;
            ChoiceEnd();
            waitingReply.Select(WaitingReply.Reaction.No);
        }

        if (retryWait)
        {
            Debug.Log("TriggerNo");
            retryWait = false;
            retryObject.Select(WaitingRetry.Reaction.No);
            StartCoroutine(PlayEnd());
        }
    }

    /// <summary>
    /// Called by WaitingReply when its countdown animation finishes; records replyType 2.
    /// </summary>
    public void NoReaction()
    {
        if (CommandChoice.replyWait)
        {
            Debug.Log("NoReaction");
            replyType = 2;
            ChoiceEnd();
            waitingReply.Select(WaitingReply.Reaction.Through);
        }
    }

    /// <summary>
    /// Ends the day with the camera moved to a fixed spot and the text window hidden. Without save
    /// flag 0 the free play ending runs; otherwise the retry prompt opens and retryWait lets the
    /// next trigger answer it. Days is advanced and saved in both cases, so a restart plays the
    /// following day's script.
    /// </summary>
    public void Retry()
    {
        SingletonMonoBehaviour<ScriptConfig>.Instance.SetLookingCamera(false, 0.5f);
        Fade.Instance.FadeOut(0.0f);

        cameraRoot.transform.localPosition = new Vector3(0.0f, 1.6f, -50.0f);
        GvrViewer.Instance.Recenter();
        textWindow.SetActive(false);

        if (!SingletonMonoBehaviour<UserData>.Instance.LocalSaveBlock.IsFlag(0))
        {
            StartCoroutine(FreePlayEnd());
        }
        else
        {
            retryObject.Show();
            retryWait = true;
        }
        SingletonMonoBehaviour<UserData>.Instance.Days++;
        SingletonMonoBehaviour<UserData>.Instance.Save();
    }

    /// <summary>
    /// Retry declined: after the enter SE and two seconds, the end object and the closing voice
    /// show for five seconds, then the scene fades to the title.
    /// </summary>
    IEnumerator PlayEnd()
    {
        MgrSE.Instance.Play((int)SETable.ID.SE_ENTER);
        yield return new WaitForSeconds(2.0f);

        playEndObject.SetActive(true);
        MgrVoice.Instance.Play((int)VoiceTable.ID.VO_CLOSE_01);

        yield return new WaitForSeconds(5.0f);

        // Runs after the fade and undoes the UI fade, tap effect and DrawTextFunc set up in
        // OnInitialize and Start, then stops scripts and switches to the title scene.
        Fade.Instance.FadeIn(0.5f, () =>
        {
            MgrUI.Instance.UIFadeInstance.FadeOut(0.0f);
            TapEffect.Instance.Enable = true;
            MgrUI.Instance.DrawTextFunc = null;
            MgrTextScript.Instance.StopAll();
            MgrScene.Instance.SetNext(SceneTable.ID.TITLE);
        });
    }

    /// <summary>
    /// Retry accepted: after a two-second SE delay it runs the same reload as NextDay; Days was
    /// already advanced in Retry.
    /// </summary>
    IEnumerator Restart()
    {
        MgrSE.Instance.Play((int)SETable.ID.SE_ENTER);
        yield return new WaitForSeconds(2.0f);

        StartCoroutine(Loading());
        // OR keeps any other bits of retryHelloFlag.
        SingletonMonoBehaviour<ScriptConfig>.Instance.retryHelloFlag |= 1;
    }

    /// <summary>
    /// Advances and saves the day before Loading, which reads Days to pick the next script.
    /// </summary>
    public void NextDay()
    {
        Fade.Instance.FadeOut(0.0f);

        SingletonMonoBehaviour<UserData>.Instance.Days++;
        SingletonMonoBehaviour<UserData>.Instance.Save();

        StartCoroutine(Loading());
        SingletonMonoBehaviour<ScriptConfig>.Instance.retryHelloFlag |= 1;
    }

    public IEnumerator Fin()
    {
        Fade.Instance.FadeOut(0.0f);

        // The reset is saved before the five-second end screen, so it is stored even if the scene
        // is left during the wait.
        SingletonMonoBehaviour<UserData>.Instance.Reset();
        SingletonMonoBehaviour<UserData>.Instance.Save();

        playEndObject.SetActive(true);
        yield return new WaitForSeconds(5.0f);

        Fade.Instance.FadeIn(0.5f, () =>
        {
            MgrUI.Instance.UIFadeInstance.FadeOut(0.0f);
            TapEffect.Instance.Enable = true;
            MgrTextScript.Instance.StopAll();
            MgrUI.Instance.DrawTextFunc = null;
            MgrScene.Instance.SetNext(SceneTable.ID.TITLE);
        });
    }

    /// <summary>
    /// Used by Retry when save flag 0 is not set; same title transition as PlayEnd, without the SE
    /// or voice.
    /// </summary>
    public IEnumerator FreePlayEnd()
    {
        freePlayObject.SetActive(true);

        yield return new WaitForSeconds(5.0f);

        Fade.Instance.FadeIn(0.5f, () =>
        {
            MgrUI.Instance.UIFadeInstance.FadeOut(0.0f);
            TapEffect.Instance.Enable = true;
            MgrTextScript.Instance.StopAll();
            MgrUI.Instance.DrawTextFunc = null;
            MgrScene.Instance.SetNext(SceneTable.ID.TITLE);
        });
    }
}
