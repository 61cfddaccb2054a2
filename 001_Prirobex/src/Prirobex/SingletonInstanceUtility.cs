/*
 * Keeps a static list of persistent singleton GameObjects that can be looked up by name or by
 * component. Each SingletonInstanceMonoBehaviour of T registers itself on Awake, and the newest
 * one wins: it destroys the earlier instance's GameObject at once before taking its place. Each
 * instance leaves the list on OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex
{
    public static class SingletonInstanceUtility
    {
        private static List<GameObject> instanceList_ = new List<GameObject>();

        /// <summary> 追加 </summary>
        public static void Add( GameObject go )
        {
            // Duplicates are not checked, so adding the same object twice lists it twice.
            instanceList_.Add( go );
        }

        /// <summary> 削除 </summary>
        public static void Remove( GameObject go )
        {
            instanceList_.Remove( go );
        }

        /// <summary> 名前から取得 </summary>
        public static GameObject Find( string name )
        {
            string findName = name.ToLowerInvariant();
            // Case-insensitive substring match, first in insertion order: Find("sound") returns an
            // object named "SoundManager".
            return instanceList_.Find( ( GameObject go ) => 0 <= go.name.ToLowerInvariant().IndexOf( findName ) );
        }

        /// <summary> 特定のコンポーネントを所持するインスタンス取得 </summary>
        public static T Find<T>() where T : MonoBehaviour
        {
            var obj = instanceList_.Find( ( GameObject go ) =>
            {
                var comp = go.GetComponent<T>();
                return ( comp != null );
            } );

            // GetComponent runs again on the found object to return the typed component.
            return ( obj != null ) ? obj.GetComponent<T>() : null;
        }
    }

    /// <summary> シーンが遷移しても破棄されないシングルトンクラス </summary>
    public class SingletonInstanceMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance_;
        public static T Instance
        {
            get
            {
                return instance_;
            }
        }

        #region mono behabior methods.
        protected void Awake()
        {
            // DestroyImmediate runs the old component's OnDestroy here, which calls OnFinalize and
            // clears instance_, before this component takes over.
            if( instance_ != null ) {
                Debug.SysLogWarning( "instance_ != null!!" );
                SingletonInstanceUtility.Remove( instance_.gameObject );
                DestroyImmediate( instance_.gameObject );
                instance_ = null;
            }
            instance_ = ( this as T );
            DontDestroyOnLoad( gameObject );
            SingletonInstanceUtility.Add( gameObject );
            OnInitialize();
        }

        protected void OnDestroy()
        {
            OnFinalize();
            SingletonInstanceUtility.Remove( instance_.gameObject );
            instance_ = null;
        }

        /// <summary> 初期化処理 </summary>
        protected virtual void OnInitialize() { }
        /// <summary> 最終化処理 </summary>
        protected virtual void OnFinalize() { }
        #endregion
    }
}
