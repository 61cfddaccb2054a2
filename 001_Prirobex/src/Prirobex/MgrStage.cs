/*
 * Loads one 3D stage background and one 2D background image, keeps them as scene objects and
 * destroys them when they are replaced or when the manager is finalized. Integer ids are turned
 * into asset paths by GetPath and passed to the path-based overloads. The 3D loads go through
 * MgrResource and the 2D loads through MgrUI. The async variants do their swap inside a callback.
 * Both backgrounds share the single loadComplete_ flag, so loading or destroying either one
 * changes the state that IsLoadAlready reports.
 */
namespace Prirobex
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ステージ管理.
    /// 背景など専用.
    /// </summary>
    public class MgrStage : MgrBase<MgrStage>
    {
        /// <summary>
        /// The currently shown 3D stage object, or null when none is loaded or it has been
        /// destroyed.
        /// </summary>
        private GameObject background_ = null;
        private GameObject background2D_ = null;
        /// <summary>
        /// Shared by the 3D and 2D paths: any successful load sets it, and either Destroy method
        /// clears it unless called with false.
        /// </summary>
        private bool loadComplete_ = false;


        /// <summary>
        /// インスタンス取得.
        /// </summary>
        public static MgrStage Instance
        {
            get
            {
                // Lazily creates the manager on first access, so reading Instance always yields an
                // object, unlike IsValidateInstance, which only checks.
                if (instance_ == null)
                {
                    instance_ = CreateManagerInstance();
                }
                return instance_;
            }
        }

        /// <summary>
        /// ゲームオブジェクト取得.
        /// </summary>
        public GameObject BackgroundObject { get { return background_; } }
        /// <summary>
        /// ゲームオブジェクト取得.
        /// </summary>
        public GameObject Background2DObject { get { return background2D_; } }

        /// <summary>
        /// インスタンスが生成チェック.
        /// </summary>
        public static bool IsValidateInstance()
        {
            return (instance_ != null);
        }

        /// <summary>
        /// ロード完了化.
        /// </summary>
        public bool IsLoadAlready { get { return loadComplete_; } }

        #region ローカル変数

        private static string GetPath(int targetId)
        {
            var instance = Instance;
            // Because this goes through Instance, the manager gets created if it did not exist
            // yet; with no registered entries it yields an empty path, which is then handed on to
            // the loaders.
            if (instance.registerDict_ == null) return string.Empty;

            return instance.GetValue(targetId);
        }

        #endregion

        /// <summary>
        /// 破棄時のイベント.
        /// </summary>
        protected override void OnFinalize()
        {
            // Both backgrounds are removed when the manager is torn down, so no stage objects
            // outlive it.
            DestroyBackground();
            DestroyBackground2D();
        }


        #region 同期ロード

        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="path">pathはAssetBundle</param>
        /// /// <param name="offset">配置場所のオフセット</param>
        public bool Load(string path, Vector3 offset)
        {
            var mgrResource = MgrResource.Instance;
            if (mgrResource == null)
            {
                Debug.SysLog("Load Failed!");
                return false;
            }

            // The asset is instantiated before the old background is touched, so a failed load
            // returns false and leaves the previous stage in place.
            var loadGameObj = mgrResource.LoadAndInstantiate(path, false) as GameObject;
            if (loadGameObj == null)
            {
                Debug.SysLog("Load gameObject = null Error!, path:" + path);
                return false;
            }

            // 古いバックグラウンド系は破棄
            DestroyBackground();
            // The old background has just been destroyed, which also cleared loadComplete_; the
            // offset is added to the prefab's own position, for example (0,1,0) plus (2,0,0) gives
            // (2,1,0).
            loadGameObj.transform.position += offset;
            // 背景で保持.
            background_ = loadGameObj;
            background_.name = "StageModel";
            loadComplete_ = true;
            return true;
        }
        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="targetId">targetId</param>
        /// <param name="offset">配置場所のオフセット</param>
        public bool Load(int targetId, Vector3 offset)
        {
            // 古いバックグラウンド系は破棄
            DestroyBackground();
            // The old 3D background is removed before the path is resolved, so if the load then
            // fails nothing is shown and IsLoadAlready reports false.
            var path = GetPath(targetId);
            return Load(path, offset);
        }

        #endregion

        #region 非同期ロード

        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="path">pathはAssetBundle</param>
        /// /// <param name="offset">配置場所のオフセット</param>
        public bool LoadAsync(string path, Vector3 offset)
        {
            var mgrResource = MgrResource.Instance;
            if (mgrResource == null)
            {
                Debug.SysLog("Load Failed!");
                return false;
            }

            // The return value only reports whether the request was issued; the background is
            // swapped and loadComplete_ set later, inside the callback.
            return mgrResource.LoadAndInstantiateAsync(
                path,
                (Object asset) =>
                {
                    var loadGameObj = asset as GameObject;
                    if (loadGameObj == null)
                    {
                        Debug.SysLog("Load gameObject = null Error!, path:" + path);
                        return;
                    }

                    // 古いバックグラウンド系は破棄
                    DestroyBackground();
                    // The old stage is destroyed only once the new object has arrived, so the
                    // previous one stays visible while loading and is kept if the asset is not a
                    // GameObject.
                    loadGameObj.transform.position += offset;
                    // 背景で保持.
                    background_ = loadGameObj;
                    background_.name = "StageModel";
                    loadComplete_ = true;
                },
                false
                );
        }

        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="targetId">targetId</param>
        /// <param name="offset">配置場所のオフセット</param>
        public bool LoadAsync(int targetId, Vector3 offset)
        {
            // Unlike the synchronous id overload, this does not destroy the current background
            // first; the callback replaces it.
            var path = GetPath(targetId);
            return LoadAsync(path, offset);
        }

        #endregion

        #region 2Dロード

        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="path">pathはAssetBundle</param>
        /// /// <param name="offset">配置場所のオフセット</param>
        public bool Load2D(string path, Vector2 offset)
        {
            var rawImage = MgrUI.Instance.CreateRawImage(path);
            // This overwrites the reference without destroying any earlier 2D background; the id
            // overload destroys it before calling here.
            background2D_ = rawImage.gameObject;
            background2D_.name = "BackgroundImage";
            var rectTrans = background2D_.transform as RectTransform;
            if (rectTrans != null)
            {
                // The offset is applied in anchor space only when the image has a RectTransform.
                rectTrans.anchoredPosition += offset;
            }
            loadComplete_ = true;
            return true;
        }
        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="targetId">targetId</param>
        /// <param name="offset">配置場所のオフセット</param>
        public bool Load2D(int targetId, Vector2 offset)
        {
            // 古いバックグラウンド系は破棄
            DestroyBackground2D();
            // Destroying the 2D background also clears the shared flag, even when a 3D stage is
            // loaded, until Load2D sets it again.
            var path = GetPath(targetId);
            return Load2D(path, offset);
        }

        #endregion

        #region 2D非同期ロード

        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="path">pathはAssetBundle</param>
        /// /// <param name="offset">配置場所のオフセット</param>
        public bool Load2DAsync(string path, Vector2 offset)
        {
            return MgrUI.Instance.CreateRawImageAsync(
                path,
                (Object asset) =>
                {
                    // The callback expects the created RawImage component itself; anything else is
                    // logged and the current 2D background is left unchanged.
                    var rawImage = asset as RawImage;
                    if (rawImage == null)
                    {
                        Debug.SysLog("rawImage = null, path:" + path);
                        return;
                    }

                    // 古いバックグラウンド系は破棄
                    DestroyBackground2D();
                    // As in the async 3D path, the old image is removed only after the new one
                    // exists.
                    background2D_ = rawImage.gameObject;
                    background2D_.name = "BackgroundImage";
                    var rectTrans = background2D_.transform as RectTransform;
                    if (rectTrans != null)
                    {
                        rectTrans.anchoredPosition += offset;
                    }
                    loadComplete_ = true;
                }
                );
        }
        /// <summary>
        /// ロード.
        /// </summary>
        /// <param name="targetId">targetId</param>
        /// <param name="offset">配置場所のオフセット</param>
        public bool Load2DAsync(int targetId, Vector2 offset)
        {
            // No destroy happens here; the replacement is left to the callback.
            var path = GetPath(targetId);
            return Load2DAsync(path, offset);
        }

        #endregion

        #region 破棄

        /// <summary>
        /// 削除.
        /// </summary>
        public void DestroyBackground(bool offTheComplete = true)
        {
            if (background_ != null)
            {
                // Unity defers the actual destruction to the end of the frame, but the reference
                // is cleared at once so later calls see no background.
                Object.Destroy(background_);
                background_ = null;
            }

            // Passing false removes the object but keeps IsLoadAlready true, for example when only
            // the 3D stage is dropped while the 2D image stays.
            if (offTheComplete)
            {
                loadComplete_ = false;
            }
        }
        /// <summary>
        /// 削除.
        /// </summary>
        public void DestroyBackground2D(bool offTheComplete = true)
        {
            if (background2D_ != null)
            {
                Object.Destroy(background2D_);
                background2D_ = null;
            }

            // Same shared flag as the 3D path, so clearing it here also affects IsLoadAlready for
            // a loaded 3D stage.
            if (offTheComplete)
            {
                loadComplete_ = false;
            }
        }

        #endregion
    }
}
