/*
 * Per-T singleton whose Instance, when none is recorded, is made by
 * GameObjectUtility.CreateInstance. Awake keeps only the first instance, but OnInitialize runs on
 * every one. OnDestroy clears the record only when the instance being destroyed is the recorded
 * one.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Prirobex
{
    /// <summary> シーンごとに破棄されるシングルトンクラス </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance_;
        public static T Instance
        {
            get
            {
                if( null == instance_ ) {
                    instance_ = GameObjectUtility.CreateInstance<T>();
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


        /// <summary>
        /// Empty Unity messages for subclasses to override; because they are declared here, Unity
        /// calls them on every instance, including Update, FixedUpdate and LateUpdate each frame
        /// even when left empty.
        /// </summary>
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void FixedUpdate() { }
        protected virtual void Update() { }
        protected virtual void LateUpdate() { }
        protected virtual void OnDisable() { }
        #endregion
    }
}
