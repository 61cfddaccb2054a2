/*
 * Effect manager. Its singleton is taken from the shared MgrCommon object. Each static Play
 * overload resolves a path, either given directly or found from a registered id, and loads and
 * instantiates it through MgrResource. It then gets or adds an EffectBase, parents it under this
 * manager and adds it to effectList_, configures position or follow target and loop, and returns a
 * WeakReference to the effect. DestroyAll asks every listed effect to destroy itself, and runs on
 * finalization and when returning to the start scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex {
    //=========================================
    // クラス定義
    //=========================================
    public class MgrEffect : MgrBase<MgrEffect>, IReturnToStartScene {
        //==========================================
        // 変数宣言
        //==========================================
        private List<EffectBase> effectList_ = new List<EffectBase>();
        private bool cached_ = false;
        private bool paused_ = false;

        //==========================================
        // Getter / Setter
        //==========================================
        public static MgrEffect Instance {
            get {
                if ( instance_ == null ) {
                    // Unlike the other managers, this takes the component from the shared common
                    // object instead of loading its own prefab.
                    instance_ = CreateManagerInstance();
                }
                return instance_;
            }
        }

        /// <summary>
        /// These static flags never create the manager. A get returns false and a set is ignored
        /// while no instance exists.
        /// </summary>
        public static bool Cached {
            get {
                return (instance_ != null) ? instance_.cached_ : false;
            }
            set {
                if ( instance_ != null ) {
                    instance_.cached_ = value;
                }
            }
        }

        public static bool Pause {
            get {
                return (instance_ != null) ? instance_.paused_ : false;
            }
            set {
                if ( instance_ != null ) {
                    instance_.paused_ = value;
                }
            }
        }

        //==========================================
        // staticプライベート関数定義
        //==========================================
        //EffectBaseをインスタンス化
        private static WeakReference CreateEffectBase( string path ) {
            var mgrEffect = MgrEffect.Instance;
            var mgrResMgr = MgrResource.Instance;

            if ( null == mgrResMgr || null == mgrEffect ) {
                Debug.SysLog( "CreateEffectBase MgrResource or MgrEffect Error!!" );
                return null;
            }

            if ( string.IsNullOrEmpty( path ) ) {
                Debug.SysLog( "CreateEffectBase path:" + path + ", Error!!" );
                return null;
            }

            //パスのオブジェクトをロードしてインスタンス化
            var gameObj = mgrResMgr.LoadAndInstantiate( path, mgrEffect.cached_ ) as GameObject;

            if ( null == gameObj ) {
                Debug.SysLogError( "CreateEffectBase gameObj = null Error!!" );
                return null;
            }

            //インスタンス化したオブジェクトからEffectBaseを取得
            var effect = gameObj.GetComponentInChildren<EffectBase>();
            // An EffectBase is searched for in the whole hierarchy first, and only added to the
            // root object when none is found.
            if ( null == effect ) {
                effect = gameObj.AddComponent<EffectBase>();

                if ( null == effect ) {
                    Debug.SysLogError( "CreateEffectBase path:" + path + ", GetComponentInChildren<EffectBase> = null Error!!" );
                    return null;
                }
            }

            // AddList also moves the effect under this manager's transform.
            mgrEffect.AddList( effect );

            // effectList_ holds a strong reference, so the weak target stays alive at least as
            // long as the effect is listed.
            return new WeakReference( effect );
        }

        private static WeakReference CreateEffectBase( int targetId ) {
            var mgrEffect = MgrEffect.Instance;
            var mgrResMgr = MgrResource.Instance;
            if ( null == mgrResMgr || null == mgrEffect ) {
                Debug.SysLog( "CreateEffectBase MgrResource or MgrEffect Error!!" );
                return null;
            }

            // An unregistered id gives string.Empty, which CreateEffectBase then rejects through
            // IsNullOrEmpty, returning null.
            var path = GetPath( targetId );
            return CreateEffectBase( path );
        }

        //エフェクトのパスを返す
        private static string GetPath( int targetId ) {
            var mgrEffect = MgrEffect.Instance;

            if ( null != mgrEffect && null != mgrEffect.registerDict_ ) {
                return mgrEffect.GetValue( targetId );
            }

            return string.Empty;
        }

        //IsValidate（子クラス）
        public static bool IsValidateInstance() {
            return instance_ == null ? false : true;
        }

        //==========================================
        // staticパブリック関数定義
        //==========================================
        //トランスフォーム指定１
        public static WeakReference Play( string path, Transform transform, bool loop = false ) {
            //EffectBase生成
            var weakRef = CreateEffectBase( path );

            //インスタンスにアクセス
            var effect = GetWeakReferenceToEffectBase( weakRef );
            if ( null != effect ) {
                effect.SetTransform( transform );
                effect.SetLoop( loop );
            }

            return weakRef;
        }

        //トランスフォーム指定２
        public static WeakReference Play( string path, Transform transform, Vector3 offset, bool loop = false ) {
            //EffectBase生成
            var weakRef = CreateEffectBase( path );

            //インスタンスにアクセス
            var effect = GetWeakReferenceToEffectBase( weakRef );
            if ( null != effect ) {
                effect.SetTransform( transform );
                effect.SetOffset( offset );
                effect.SetLoop( loop );
            }

            return weakRef;
        }

        //位置指定
        public static WeakReference Play( string path, Vector3 pos = new Vector3(), bool loop = false ) {
            //EffectBase生成
            var weakRef = CreateEffectBase( path );

            //インスタンスにアクセス
            var effect = GetWeakReferenceToEffectBase( weakRef );
            if ( null != effect ) {
                effect.SetPosition( pos );
                effect.SetLoop( loop );
            }

            return weakRef;
        }

        //トランスフォーム指定１
        public static WeakReference Play( int targetId, Transform transform, bool loop = false ) {
            //EffectBase生成
            var weakRef = CreateEffectBase( targetId );

            //インスタンスにアクセス
            var effect = GetWeakReferenceToEffectBase( weakRef );
            if ( null != effect ) {
                effect.SetTransform( transform );
                effect.SetLoop( loop );
            }

            return weakRef;
        }

        //トランスフォーム指定２
        public static WeakReference Play( int targetId, Transform transform, Vector3 offset, bool loop = false ) {
            //EffectBase生成
            var weakRef = CreateEffectBase( targetId );

            //インスタンスにアクセス
            var effect = GetWeakReferenceToEffectBase( weakRef );
            if ( null != effect ) {
                effect.SetTransform( transform );
                effect.SetOffset( offset );
                effect.SetLoop( loop );
            }

            return weakRef;
        }

        //位置指定
        public static WeakReference Play( int targetId, Vector3 pos, bool loop = false ) {
            //EffectBase生成
            var weakRef = CreateEffectBase( targetId );

            //インスタンスにアクセス
            var effect = GetWeakReferenceToEffectBase( weakRef );
            if ( null != effect ) {
                effect.SetPosition( pos );
                effect.SetLoop( loop );
            }

            return weakRef;
        }

        //エフェクトの終了
        public static bool Destroy( WeakReference weakRef, float fadeTime ) {
            // Returns false when the reference is null, its target has been collected, or the
            // target is not an EffectBase.
            if ( null == weakRef || null == weakRef.Target ) {
                return false;
            }

            var effect = weakRef.Target as EffectBase;
            if ( null == effect ) {
                return false;
            }

            effect.Destroy( fadeTime );
            return true;
        }

        //エフェクト全て削除
        public static void DestroyAll() {
            var mgr = MgrEffect.Instance;
            if ( null != mgr && 0 < mgr.effectList_.Count ) {
                EffectBase effect = null;
                for ( int i = 0; i < mgr.effectList_.Count; i++ ) {
                    effect = mgr.effectList_[ i ];

                    // Unity's overloaded == makes destroyed effects that are still listed compare
                    // equal to null, so they are skipped.
                    if ( null == effect ) {
                        continue;
                    }

                    // A fade time of 0 asks each effect to end at once.
                    effect.Destroy( 0f );
                }
            }
        }

        public static EffectBase GetWeakReferenceToEffectBase( WeakReference weakRef ) {
            if ( null == weakRef || null == weakRef.Target ) {
                return null;
            }

            return weakRef.Target as EffectBase;
        }

        protected override void OnFinalize() {
            DestroyAll();
        }

        //Effectの登録
        public bool AddList( EffectBase effect ) {
            // Reparenting happens before the list check, so the effect is moved even when this
            // returns false.
            effect.gameObject.transform.SetParent( base.gameObject.transform );

            if ( null != this.effectList_ ) {
                this.effectList_.Add( effect );
                return true;
            }
            return false;
        }

        //Effectの登録解除
        public bool RemoveList( EffectBase effect ) {
            if ( true == this.effectList_.Contains( effect ) ) {
                return this.effectList_.Remove( effect );
            }
            // Returns false when the effect was not registered.
            return false;
        }

        //スタート地点に戻る
        public void ReturnToStartScene() {
            // Clears all live effects through the same path that finalization uses.
            DestroyAll();
        }
    }
}
