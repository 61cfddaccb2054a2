/*
 * Runs screen fades, and shows or hides registered loading-screen controllers. OuterTransition and
 * InnerTransition look up the transition type in two tables that OnInitialize builds, so
 * OnInitialize has to run first. FadeBlack and FadeWhite start a fade-out or fade-in coroutine on
 * MgrUI's UIFadeController, while None and Animation have no handler and complete at once.
 * isComplete_ drops to false when a transition starts and is set back to true when the fade
 * controller reports completion, and IsComplete exposes it for polling. Controllers given to Add
 * are attached to MgrUI's canvas and found by the registration group their UI type maps to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Prirobex
{
    public class MgrScreenTransition : MgrBase<MgrScreenTransition>
    {
        //======================================================
        // クラス インスタンス性
        //======================================================
        #region PROPERTY

        //------------------------------------------------------
        /// <summary>
        /// インスタンス.
        /// </summary>
        //------------------------------------------------------
        public new static MgrScreenTransition Instance
        {
            get
            {
                if (instance_ == null) instance_ = CreateManagerInstance();

                return instance_;
            }
        }
        #endregion






        #region PRIVATE_METHOD

        //------------------------------------------------------
        /// <summary>
        /// 非表示処理.
        /// </summary>
        //------------------------------------------------------
        private void OnUpdateUIFadeOut(ScreenTransitionType type)
        {
            // The fade controller is fetched from MgrUI at call time, so each transition uses
            // whatever instance MgrUI holds then.
            StartCoroutine(UpdateUIFadeOut(MgrUI.Instance.UIFadeInstance, type));
        }

        //------------------------------------------------------
        /// <summary>
        /// 表示処理.
        /// </summary>
        //------------------------------------------------------
        private void OnUpdateUIFadeIn(ScreenTransitionType type)
        {
            StartCoroutine(UpdateUIFadeIn(MgrUI.Instance.UIFadeInstance, type));
        }

        //------------------------------------------------------
        /// <summary>
        /// 遷移処理の開始実装.
        /// </summary>
        //------------------------------------------------------
        private void StartTransitionImpl(System.Collections.Generic.Dictionary<ScreenTransitionType, UnityAction<ScreenTransitionType>> dict, ScreenTransitionType type)
        {
            // A type missing from the table logs an error and leaves isComplete_ unchanged.
            if (!dict.ContainsKey(type))
            {
                Debug.SysLogError("!dict.ContainsKey(" + type + ")");
                return;
            }

            isComplete_ = false;
            if (dict[type] == null)
            {
                // None and Animation map to null handlers, so they finish at once without touching
                // the fade controller.
                isComplete_ = true;
            }
            else
            {
                dict[type](type);
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// ユーザーインターフェイスの種類から、作成したコントローラーをが見つけます。
        /// </summary>
        //------------------------------------------------------
        private ScreenUIController FindController(ScreenUIType uiType)
        {
            //種類に対応した登録種類の取得
            ScreenUIRegisterType registerType = UITypeToRegisterType(uiType);

            //検索処理
            ScreenUIController find = controllerList_.Find((controller) =>
            {
                // Matches on the registration group, not the exact UI type. Asking for Loading
                // returns the first controller registered as Common even if its UIType is
                // NowLoading, and that mismatch is logged as a warning.
                bool ret = controller.RegisterType == registerType ? true : false;

                //同じ種別でusing エイリアス UITypeが違うのはうまくないなと
                if (ret && controller.UIType != uiType)
                {
                    Debug.LogWarning(string.Format("controller.UIType:{0}, uiType:{1}", controller.UIType, uiType));
                }
                return ret;
            });

            //検索結果を返します。
            return find;
        }

        //------------------------------------------------------
        /// <summary>
        /// ユーザーインターフェイスの種類から、登録種類を検索します。
        /// </summary>
        //------------------------------------------------------
        private ScreenUIRegisterType UITypeToRegisterType(ScreenUIType type)
        {
            // None is returned for unknown types and matches only a controller whose RegisterType
            // is None.
            ScreenUIRegisterType registerType = ScreenUIRegisterType.None;
            switch (type)
            {
                case ScreenUIType.NowLoading:
                case ScreenUIType.Loading:
                case ScreenUIType.Downloading:
                case ScreenUIType.Initializing:
                    registerType = ScreenUIRegisterType.Common;
                    break;
                case ScreenUIType.SceneChange:
                    registerType = ScreenUIRegisterType.SceneChange;
                    break;
                default:
                    Debug.LogError("Unknown Type(" + type + ")!!");
                    break;
            }
            return registerType;
        }
        #endregion



        #region MANIPULATE_METHOD

        //------------------------------------------------------
        /// <summary>
        /// 外枠遷移処理.
        /// </summary>
        //------------------------------------------------------
        public void OuterTransition(ScreenTransitionType type)
        {
            StartTransitionImpl(outerCallbackDict_, type);
        }

        //------------------------------------------------------
        /// <summary>
        /// 内部遷移処理.
        /// </summary>
        //------------------------------------------------------
        public void InnerTransition(ScreenTransitionType type)
        {
            StartTransitionImpl(innerCallbackDict_, type);
        }

        //------------------------------------------------------
        /// <summary>
        /// ScreenUIControllerを登録.
        /// </summary>
        //------------------------------------------------------
        public void Add(ScreenUIController controller)
        {
            controllerList_.Add(controller);
            // SetParent with worldPositionStays false keeps the controller's local position,
            // rotation and scale, now relative to the canvas.
            controller.transform.SetParent(MgrUI.Instance.Canvas_.transform, false);
        }

        //------------------------------------------------------
        /// <summary>
        /// 登録したものを削除.
        /// </summary>
        //------------------------------------------------------
        public void Remove(ScreenUIController controller)
        {
            controllerList_.Remove(controller);
        }

        //------------------------------------------------------
        /// <summary>
        /// 登録処理の表示.
        /// </summary>
        //------------------------------------------------------
        public bool Show(ScreenUIType type)
        {
            //コントローラーの検索
            ScreenUIController findController = FindController(type);
            if (findController != null)
            {
                // The requested type is passed on, since one Common controller can serve several
                // UI types.
                findController.Open(type);
                return true;
            }

            Debug.LogWarning("findController == null, type:" + type);
            return false;
        }

        //------------------------------------------------------
        /// <summary>
        /// 登録処理の非表示.
        /// </summary>
        //------------------------------------------------------
        public bool Hide(ScreenUIType type)
        {
            ScreenUIController findController = FindController(type);
            // Closing requires the controller to be open; a controller that is found but closed
            // also returns false, with the same warning.
            if (findController != null && findController.IsOpen)
            {
                findController.Close();
                return true;
            }

            Debug.LogWarning("findController == null, type:" + type);
            return false;
        }

        //------------------------------------------------------
        /// <summary>
        /// 遷移完了したかどうか.
        /// </summary>
        //------------------------------------------------------
        public bool IsComplete()
        {
            // False before the first transition, since the field starts at its default.
            return isComplete_;
        }

        //------------------------------------------------------
        /// <summary>
        /// 初期化.
        /// </summary>
        //------------------------------------------------------
        protected override void OnInitialize()
        {
            //外部遷移コールバック辞書の生成.
            if (outerCallbackDict_ == null)
            {
                // FadeBlack and FadeWhite share one handler per table; the coroutine branches on
                // the type to choose a black or white fade.
                outerCallbackDict_ = new Dictionary<ScreenTransitionType, UnityAction<ScreenTransitionType>>();
                outerCallbackDict_.Add(ScreenTransitionType.None, null);
                outerCallbackDict_.Add(ScreenTransitionType.FadeBlack, OnUpdateUIFadeOut);
                outerCallbackDict_.Add(ScreenTransitionType.FadeWhite, OnUpdateUIFadeOut);
                outerCallbackDict_.Add(ScreenTransitionType.Animation, null);
            }

            //内部遷移用数コールバック辞書の生成.
            if (innerCallbackDict_ == null)
            {
                innerCallbackDict_ = new Dictionary<ScreenTransitionType, UnityAction<ScreenTransitionType>>();
                innerCallbackDict_.Add(ScreenTransitionType.None, null);
                innerCallbackDict_.Add(ScreenTransitionType.FadeBlack, OnUpdateUIFadeIn);
                innerCallbackDict_.Add(ScreenTransitionType.FadeWhite, OnUpdateUIFadeIn);
                innerCallbackDict_.Add(ScreenTransitionType.Animation, null);
            }
        }
        #endregion

        #region CoroutinUpdate
        //------------------------------------------------------
        /// <summary>
        /// フェードインのコルーチン更新処理.
        /// </summary>
        //------------------------------------------------------
        private IEnumerator UpdateUIFadeIn(UIFadeController fadectrl, ScreenTransitionType type)
        {
            //フェード処理
            if (type == ScreenTransitionType.FadeBlack)
            {
                // Both fades last 0.5 seconds.
                fadectrl.FadeIn(0.5f);
            }
            else if (type == ScreenTransitionType.FadeWhite)
            {
                fadectrl.WhiteIn(0.5f);
            }

            //一呼吸置いて更新
            yield return null;

            //完了するまで待つ
            while (!fadectrl.IsComplete) yield return null;
            // Set only after the controller reports completion, which is polled once per frame.
            isComplete_ = true;
        }

        //------------------------------------------------------
        /// <summary>
        /// フェードアウトのコルーチン更新処理.
        /// </summary>
        //------------------------------------------------------
        private IEnumerator UpdateUIFadeOut(UIFadeController fadectrl, ScreenTransitionType type)
        {
            //フェード処理
            if (type == ScreenTransitionType.FadeBlack)
            {
                fadectrl.FadeOut(0.5f);
            }
            else if (type == ScreenTransitionType.FadeWhite)
            {
                fadectrl.WhiteOut(0.5f);
            }

            //一呼吸置いて更新
            yield return null;

            //完了するまで待つ
            while (!fadectrl.IsComplete) yield return null;
            isComplete_ = true;
        }
        #endregion

        #region PRIVATE_FIELD

        // 外部遷移を行うための辞書.
        Dictionary<ScreenTransitionType, UnityAction<ScreenTransitionType>> outerCallbackDict_;
        // 内部遷移を行うための辞書.
        Dictionary<ScreenTransitionType, UnityAction<ScreenTransitionType>> innerCallbackDict_;
        //画面遷移が完了しているかどうか
        bool isComplete_;
        // スクリーンUIの登録リスト
        List<ScreenUIController> controllerList_ = new List<ScreenUIController>();
        #endregion
    }
}
