/*
 * Gives each T one component that survives scene loads: the first Instance read with no instance
 * recorded adds T to a new GameObject named "SharedGameObject" and marks it DontDestroyOnLoad.
 * Static fields belong to each closed generic type, so each T gets its own shared GameObject.
 * Awake records only the first instance, but OnInitialize runs on every one.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Prirobex
{
    /// <summary> シーンが遷移しても破棄されない共有シングルトンクラス </summary>
    public class SharedSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static GameObject sharedObject_ = null;

        private static T instance_;
        public static T Instance
        {
            get
            {
                if( null == instance_ ) {
                    // AddComponent runs Awake at once, and Awake already sets instance_; this
                    // assignment stores the same component.
                    instance_ = CreateInstance();
                }
                return instance_;
            }
        }

        #region mono behabior methods.
        protected void Awake()
        {
            if( null == instance_ ) {
                instance_ = ( this as T );
            }

            OnInitialize();
        }

        protected void OnDestroy()
        {
            OnFinalize();
            // Another component of the type being destroyed leaves the singleton alone.
            if( instance_ == this ) instance_ = null;
        }

        /// <summary> 初期化処理 </summary>
        protected virtual void OnInitialize() { }
        /// <summary> 最終化処理 </summary>
        protected virtual void OnFinalize() { }
        #endregion

        #region private methods.
        /// <summary> インスタンス作成 </summary>
        private static T CreateInstance()
        {
            if( null == sharedObject_ ) {
                sharedObject_ = new GameObject( "SharedGameObject" );
                if( null != sharedObject_ ) {
                    DontDestroyOnLoad( sharedObject_ );
                }
            }

            if( null != sharedObject_ ) {
                return sharedObject_.AddComponent<T>();
            }

            return null;
        }
        #endregion
    }
}
