/*
 * Loads Unity assets either from Resources or, when MgrAssetBundle has a mapping for the path,
 * from the asset-bundle caches, both synchronously and through a completion callback. Resources
 * loads can be kept in cacheDict_, keyed by the path's string hash and flagged
 * DontUnloadUnusedAsset, until UnloadCache or UnloadCacheAll drops them. Asynchronous Resources
 * loads wrap the ResourceRequest in a RequestToken that the LoadAsyncWait coroutine polls; once
 * the load is done it calls the user callback, stores the asset through RegisterCache if asked,
 * and releases the token. Each started async load adds a hash to loadingAsyncList_ and removes it
 * on completion, and IsLoadAsyncComplete reports on that list. Preload fills a separate temporary
 * cache that the bundle path reads before MgrAssetBundle's own cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Prirobex
{
    //******************************************
    /// <summary>
    /// リソースマネージャー.
    /// ２段階ロードです。
    /// ロードリクエスト -> ロード完了
    /// </summary>
    //******************************************
    public class MgrResource : MgrBase<MgrResource>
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
        public new static MgrResource Instance
        {
            get
            {
                // Created lazily on first access through the base class's CreateManagerInstance;
                // the new modifier hides the base Instance so callers get the MgrResource type
                // directly.
                if (instance_ == null) instance_ = CreateManagerInstance();

                return instance_;
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// ロードがすべて完了したかどうかを返します。
        /// 
        /// 戻り値    true:ロード済み　false:ロード中
        /// </summary>
        //------------------------------------------------------
        public bool IsLoadAsyncComplete
        {
            // True exactly when loadingAsyncList_ is empty, so it covers every async load this
            // manager started, Resources or asset bundle, not one path. Two pending loads of the
            // same path add two entries, and the result only turns true after both have removed
            // theirs.
            get { return loadingAsyncList_.Count <= 0 ? true : false; }
        }

        #endregion



        //======================================================
        // クラス子貯蔵タイプ
        //======================================================
        #region CLASS

        //------------------------------------------------------
        /// <summary>
        /// ロードトークンクラス.
        /// </summary>
        //------------------------------------------------------
        public class RequestToken
        {
            #region PRIVATE_FIELD
            //メンバー変数
            private string path_;
            /// <summary>
            /// The running Unity request that IsComplete and Asset read; Release clears it, so
            /// Asset has to be read before Release.
            /// </summary>
            private ResourceRequest request_;
            /// <summary>
            /// The user callback, called at most once because Update clears it right after the
            /// call.
            /// </summary>
            private UnityEngine.Events.UnityAction<Object> callback_;
            /// <summary>
            /// Holds the copy made by Update when clone_ is set; when it is non-null the callback
            /// gets it instead of the loaded asset.
            /// </summary>
            private Object cloneObject_;
            /// <summary>
            /// Set by the instantiate variants of the async load. Even then the cache keeps the
            /// original, because RegisterCache reads Asset and not the clone.
            /// </summary>
            private bool clone_;
            #endregion


            #region CONSTRUCTOR
            //------------------------------------------------------
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            //------------------------------------------------------
            public RequestToken(string path, ResourceRequest request, UnityEngine.Events.UnityAction<Object> callback, bool clone = false)
            {
                // The token only stores its arguments; the request was already started by
                // Resources.LoadAsync in the caller.
                path_ = path;
                request_ = request;
                callback_ = callback;
                clone_ = clone;
            }
            #endregion



            //--------------------------------------------------
            //プロパティ定義.
            //--------------------------------------------------
            #region PROPERTY
            //------------------------------------------------------
            /// <summary>
            /// パスを取得.
            /// </summary>
            //------------------------------------------------------
            public string Path
            {
                // LoadAsyncWait and RegisterCache both hash this with GetHashCode, which gives the
                // same value the LoadAsync methods added to loadingAsyncList_.
                get { return path_; }
            }
            //------------------------------------------------------
            /// <summary>
            /// アセットオブジェクトを取得します.
            /// </summary>
            //------------------------------------------------------
            public Object Asset
            {
                // Reads straight from the request, so it only has meaning once IsComplete is true;
                // a path with no asset gives null.
                get { return request_.asset; }
            }
            #endregion




            //--------------------------------------------------
            //メソッド定義.
            //--------------------------------------------------
            #region METHOD
            //------------------------------------------------------
            /// <summary>
            /// 更新
            /// </summary>
            //------------------------------------------------------
            public bool Update()
            {
                //ロード完了した
                if (IsComplete())
                {
                    //クローンを作る
                    if (clone_ && request_.asset != null)
                    {
                        // Instantiate copies whatever asset type was loaded, not only GameObjects.
                        // A failed load with a null asset skips cloning, so the callback receives
                        // null.
                        cloneObject_ = GameObject.Instantiate(request_.asset);
                    }

                    //コールバックを呼び出す
                    if (callback_ != null)
                    {
                        //クローン作成済みならクローンを返す
                        callback_(cloneObject_ != null ? cloneObject_ : request_.asset);
                        // Cleared so that a later Update on the same token cannot call it a second
                        // time.
                        callback_ = null;
                    }

                    //更新を終了する
                    return false;
                }

                // Still loading: true tells LoadAsyncWait to poll again on the next fixed update.
                return true;
            }

            //------------------------------------------------------
            /// <summary>
            /// ロードが完了したかどうかを返します。
            /// 
            /// 戻り値    true:完了　false:ロード中
            /// </summary>
            //------------------------------------------------------
            public bool IsComplete()
            {
                if (request_ != null)
                {
                    // isDone becomes true when the load ends whether or not an asset was found; a
                    // failure shows up as a null asset, not as false here.
                    return request_.isDone;
                }

                // A token without a request, as after Release, counts as still loading. The
                // LoadAsync methods only build tokens after checking that the request is non-null.
                Debug.SysLogWarning("ResourceRequest = null, Failed!!");
                return false;
            }

            //------------------------------------------------------
            /// <summary>
            /// 開放.
            /// </summary>
            //------------------------------------------------------
            public void Release()
            {
                // Drops every reference so the request, callback and clone are no longer held.
                // LoadAsyncWait calls this last, after the cache callback has read Path and Asset.
                request_ = null;
                callback_ = null;
                path_ = string.Empty;
                clone_ = false;
                cloneObject_ = null;
            }
            #endregion
        }

        #endregion



        //======================================================
        // フィールド
        //======================================================
        #region PRIVATE_FIELD
        //メンバー変数
        Dictionary<int, Object> cacheDict_;
        List<int> loadingAsyncList_ = new List<int>();
        CacheResources temporaryCache_;
        #endregion





        //======================================================
        // メソッド
        //======================================================
        #region PRIVATE_METHOD
        //------------------------------------------------------
        /// <summary>
        /// ロードリクエストの更新を走らせる
        /// リクエスト完了を待って終了
        /// </summary>
        //------------------------------------------------------
        IEnumerator LoadAsyncWait(object param, UnityAction<object> cacheCallback = null)
        {
            //ロードリクエストが実行状態になるために一度空ける
            yield return new WaitForEndOfFrame();

            //キャストしてトークンに変換
            RequestToken token = param as RequestToken;

            //必要なのは PATH と ASSET だから
            if (token != null)
            {
                // Polls once per fixed-update step, so completion is seen on the first FixedUpdate
                // after isDone turns true. Update delivers the user callback before it returns
                // false, so that callback runs while the pending entry is still in the list.
                while (token.Update())
                {
                    yield return new WaitForFixedUpdate();
                }

                //ロード完了したパスを配列から外します。
                loadingAsyncList_.Remove(token.Path.GetHashCode());

                //終了コールバックの実行
                if (cacheCallback != null)
                {
                    // RegisterCache, when the caller asked for caching. It must run before
                    // Release, which clears the path and request it reads.
                    cacheCallback(token);
                }

                token.Release();
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// TOKENのアセットをキャッシュに格納する
        /// </summary>
        //------------------------------------------------------
        private void RegisterCache(object param)
        {
            //キャストしてトークンに変換
            RequestToken token = param as RequestToken;

            //必要なのは PATH と ASSET だから
            if (token != null)
            {
                //パスでハッシュ生成
                int code = token.Path.GetHashCode();
                //辞書に登録
                if (!cacheDict_.ContainsKey(code) && token.Asset != null)
                {
                    // DontUnloadUnusedAsset keeps Resources.UnloadUnusedAssets from freeing the
                    // cached asset while nothing else references it; UnloadCache sets the flag
                    // back to None. An existing entry under the same hash wins, so a later load of
                    // the same path, or of another path with an equal hash, is not stored.
                    token.Asset.hideFlags = HideFlags.DontUnloadUnusedAsset;
                    cacheDict_.Add(code, token.Asset);
                }
            }
        }
        #endregion

        //------------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        //------------------------------------------------------
        protected override void OnInitialize()
        {
            //キャッシュ辞書を生成する
            if (cacheDict_ == null)
            {
                // Created only once, so a second initialisation keeps existing entries;
                // UnloadCacheAll replaces the dictionary with a fresh one rather than leaving it
                // null.
                cacheDict_ = new Dictionary<int, Object>();
            }
        }



        #region MANIPULATE_METHOD

        //------------------------------------------------------
        /// <summary>
        /// AssetBundleからロードを行う
        /// 
        /// param　    path        パス.
        /// param　    instantiate インスタンス化にするかどうか.
        /// 戻り値     リソースObject.
        /// </summary>
        //------------------------------------------------------
        protected Object LoadFromAssetBundle(string path, bool instantiate = false)
        {
            //テンポラリキャッシュから取得する
            if(temporaryCache_ != null && temporaryCache_.Has(path))
            {
                //キャッシュがロード開始されていると、token未validでも返してしまうので
                //完了状態か取得してから返す
                CacheResources.Token cache = temporaryCache_.Load(path);
                // A temporary-cache entry whose preload has not finished gives null here. This
                // method never waits, so Load on a preloaded path returns null until that preload
                // completes.
                Object ret = cache.IsValidate() ? cache.resource_ : null;
                // As in the generic overload, a null ret is returned without instantiating.
                return ret != null && instantiate ? Object.Instantiate(ret) : ret;
            }
            //ランタイムキャッシュから取得する
            else if(MgrAssetBundle.Instance.HasCache(path))
            {
                // Second source, used only when the temporary cache has no entry for the path.
                Object ret = MgrAssetBundle.Instance.LoadCache(path);
                return instantiate ? Object.Instantiate(ret) : ret;
            }
            //エラー
            else
            {
                // Neither cache holds the path, so the error is logged and null returned; this
                // method never starts a bundle load itself.
                Debug.LogError("Loading Failed!!, path:" + path);
                return null;
            }
        }
        //------------------------------------------------------
        /// <summary>
        /// AssetBundleからロードを行う
        /// 
        /// param　    path        パス.
        /// param　    instantiate インスタンス化にするかどうか.
        /// 戻り値     リソースObject.
        /// </summary>
        //------------------------------------------------------
        protected T LoadFromAssetBundle<T>(string path, bool instantiate = false) where T : Object
        {
            //テンポラリキャッシュから取得する
            if (temporaryCache_ != null && temporaryCache_.Has(path))
            {
                //キャッシュがロード開始されていると、token未validでも返してしまうので
                //完了状態か取得してから返す
                CacheResources.Token cache = temporaryCache_.Load(path);
                // The as cast turns an entry of another type into null, which also skips
                // instantiation.
                T ret = cache.IsValidate() ? cache.resource_ as T : null;
                return ret != null && instantiate ? Object.Instantiate(ret) : ret;
            }
            else if (MgrAssetBundle.Instance.HasCache(path))
            {
                T ret = MgrAssetBundle.Instance.LoadCache(path) as T;
                return ret != null && instantiate ? Object.Instantiate(ret) : ret;
            }
            //エラー
            else
            {
                Debug.LogError("Loading Failed!!, path:" + path);
                return null;
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期でAssetBundleからロードを行う
        /// 
        /// param　    path        パス.
        /// param　    callback    コールバック.
        /// param　    instantiate インスタンス化にするかどうか.
        /// 戻り値     ロードを開始できたかどうか.
        /// </summary>
        //------------------------------------------------------
        protected bool LoadAsyncFromAssetBundle(string path, UnityAction<Object> callback, bool instantiate = false)
        {
            // Pending bundle loads are keyed by the hash of the file name, not the full path. For
            // example "ui/title/bg" is tracked as the hash of "bg", so two paths ending in the
            // same file name share one code value.
            string fileName = System.IO.Path.GetFileName(path);
            // Added before MgrAssetBundle.LoadAsync is called, so the entry already exists even if
            // the completion callback runs during that call.
            loadingAsyncList_.Add(fileName.GetHashCode());
            Debug.Log(string.Format("path:{0}, fileName:{1}, code:{2}", path, fileName, fileName.GetHashCode()));

            return MgrAssetBundle.Instance.LoadAsync(path, (res) =>
            {
                // Matches on the file name the entry was added under, also when the load gave null.
                int findCode = fileName.GetHashCode();
                // FindIndex takes the first matching entry; with two pending loads of the same
                // file name, each completion removes one.
                int removeIndex = loadingAsyncList_.FindIndex((code) =>
                {
                    return findCode == code;
                });

                Debug.Log(string.Format("fileName:{0}, code:{1}, removeIndex:{2}", fileName, fileName.GetHashCode(), removeIndex));
                if (callback != null)
                {
                    // Instantiation happens here rather than in a RequestToken, because bundle
                    // loads never go through LoadAsyncWait; a null result is passed on as null.
                    callback(instantiate && res != null ? Object.Instantiate(res) : res);
                }

                // The entry is removed only after the user callback, so IsLoadAsyncComplete still
                // reports this load as pending inside that callback.
                if (0 <= removeIndex)
                {
                    loadingAsyncList_.RemoveAt(removeIndex);
                }
            });
        }
        #endregion



        #region PUBLIC_METHOD
        //------------------------------------------------------
        /// <summary>
        /// テンポラリキャッシュへのロード.
        /// </summary>
        //------------------------------------------------------
        public void Preload(string path)
        {
            // The temporary cache is made on first use and dropped by ReleaseTemporaryCache, so a
            // Preload after a release starts a new cache.
            if (temporaryCache_ == null) temporaryCache_ = new CacheResources();
            // The returned token is discarded; LoadFromAssetBundle later looks the path up again
            // with Has and Load.
            temporaryCache_.Load(path);
        }
        //------------------------------------------------------
        /// <summary>
        /// テンポラリキャッシュからの開放.
        /// </summary>
        //------------------------------------------------------
        public void ReleaseTemporaryCache()
        {
            if(temporaryCache_ != null)
            {
                // Releases what the temporary cache holds before dropping the reference, so later
                // bundle loads fall through to MgrAssetBundle's runtime cache.
                temporaryCache_.ReleaseAll();
                temporaryCache_ = null;
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// ロードを行う
        /// 
        /// param　    path        パス.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  リソースObject.
        /// </summary>
        //------------------------------------------------------
        public Object Load(string path, bool cache = false)
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                // Bundle-mapped paths ignore the cache flag and never enter cacheDict_; their
                // caching lives in the temporary and bundle caches.
                return LoadFromAssetBundle(path);
            }

            //キャッシュ使用
            if (cache)
            {
                //output パラメーター
                Object obj = null;

                //ファイルパスから識別コードを作成する
                int code = path.GetHashCode();
                // A hit means an equal hash, not necessarily the same string. If the stored object
                // has been destroyed, Unity's null comparison fails the check below and null is
                // returned with a warning; the path is not loaded again until UnloadCache removes
                // the key.
                if (cacheDict_.ContainsKey(code))
                {
                    //ロードして同じパスならキャッシュ有り.
                    if (cacheDict_[code] != null && cacheDict_.TryGetValue(code, out obj))
                    {
                        return obj;
                    }

                    Debug.SysLogWarning(string.Format("Dictionary.TryGetValue({0}) == false", code));
                    return null;
                }
                else
                {
                    //ロードを行う.
                    obj = Resources.Load(path);
                    // Resources.Load gives null for a missing path. Nothing is cached for it, so
                    // the next call reads from Resources again.
                    if (obj == null)
                    {
                        Debug.SysLogError("Load Failed path:" + path);
                        return null;
                    }

                    //以下のはどちらかといえば辞書で管理しないが混乱の元かな..
                    if (!cacheDict_.ContainsKey(code))
                    {
                        //DontSaveInEditor & NotEditable と同じ
                        obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
                        //辞書に登録.
                        cacheDict_.Add(code, obj);
                    }
                    // The cached object itself is returned, not a copy, so changes to it affect
                    // every later cached Load of this path.
                    return obj;
                }
            }
            //キャッシュを使わない
            else
            {
                //ロードを行う.
                Object obj = Resources.Load(path);
                //ロードに失敗した.
                if (obj == null)
                {
                    Debug.SysLogError("Load Failed path:" + path);
                    return null;
                }

                // Nothing is recorded for uncached loads, so UnloadCache has no effect on objects
                // loaded this way.
                return obj;
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// ロードを行う
        /// 
        /// param　    path        パス.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  リソースObject.
        /// </summary>
        //------------------------------------------------------
        public T Load<T>(string path, bool cache = false) where T : UnityEngine.Object
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                // Routes to the generic bundle loader, which casts its result with as T.
                return LoadFromAssetBundle<T>(path);
            }

            //キャッシュ使用
            if (cache)
            {
                //output パラメーター
                T obj = null;

                //ファイルパスから識別コードを作成する
                int code = path.GetHashCode();
                if (cacheDict_.ContainsKey(code))
                {
                    //ロードして同じパスならキャッシュ有り.
                    //objの処理だけ指定が違うので行き止まり的に見てOk
                    Object src = null;
                    if (cacheDict_[code] != null && cacheDict_.TryGetValue(code, out src))
                    {
                        // src as T is null when the cached object has another type, for example a
                        // path cached as a Texture2D and now asked for as an AudioClip. Null is
                        // then returned without the warning.
                        obj = src as T;
                        return obj;
                    }

                    Debug.SysLogWarning(string.Format("Dictionary.TryGetValue({0}) == false", code));
                    return null;
                }
                else
                {
                    //ロードを行う.
                    obj = Resources.Load<T>(path);
                    if (obj == null)
                    {
                        Debug.SysLogError("Load Failed path:" + path);
                        return null;
                    }

                    //以下のはどちらかといえば辞書で管理しないが混乱の元かな..
                    if (!cacheDict_.ContainsKey(code))
                    {
                        //DontSaveInEditor & NotEditable と同じ
                        obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
                        //辞書に登録.
                        cacheDict_.Add(code, obj);
                    }
                    // Stored under the same hash key as in the non-generic Load, so both overloads
                    // share one entry per path.
                    return obj;
                }
            }
            //キャッシュを使わない
            else
            {
                //ロードを行う.
                T obj = Resources.Load<T>(path);
                if (obj == null)
                {
                    Debug.SysLogError("Load Failed path:" + path);
                    return null;
                }

                return obj;
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期でロードを行う
        /// 
        /// param　    path        パス.
        /// param　    callback    コールバック.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  ロードを開始できたかどうか.
        /// </summary>
        //------------------------------------------------------
        public bool LoadAsync(string path, UnityAction<Object> callback, bool cache = false)
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                // Bundle loads ignore the cache flag and do not go through RequestToken or
                // LoadAsyncWait.
                return LoadAsyncFromAssetBundle(path, callback);
            }

            //非同期読み込みを行う
            ResourceRequest request = Resources.LoadAsync(path);
            // A null request counts as a failure to start: false is returned and nothing is added
            // to loadingAsyncList_.
            if (request == null)
            {
                Debug.SysLogError("LoadAsync Failed path:" + path);
                return false;
            }

            //ロード管理トークン生成
            RequestToken token = new RequestToken(path, request, callback);

            //キャッシュ方法の変更
            UnityAction<object> cacheCallback = null;
            if (cache)
            {
                // With cache false the coroutine skips the cache step entirely; with it true,
                // RegisterCache runs once the load is done.
                cacheCallback = RegisterCache;
            }

            //独自ローディング開始.
            StartCoroutine(LoadAsyncWait(token, cacheCallback));
            //ロード中の識別として登録します.
            loadingAsyncList_.Add(path.GetHashCode());

            //ロード開始
            return true;
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期でロードを行う
        /// 
        /// param　    path        パス.
        /// param　    callback    コールバック.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  ロードを開始できたかどうか.
        /// </summary>
        //------------------------------------------------------
        public bool LoadAsync<T>(string path, UnityAction<Object> callback, bool cache = false) where T : Object
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                // T narrows only the Resources request; the callback still receives a plain
                // Object, and bundle loads ignore T.
                return LoadAsyncFromAssetBundle(path, callback);
            }

            //非同期読み込みを行う
            ResourceRequest request = Resources.LoadAsync<T>(path);
            if (request == null)
            {
                Debug.SysLogError("LoadAsync Failed path:" + path);
                return false;
            }

            //ロード管理トークン生成
            RequestToken token = new RequestToken(path, request, callback);

            //キャッシュ方法の変更
            UnityAction<object> cacheCallback = null;
            if (cache)
            {
                cacheCallback = RegisterCache;
            }

            //独自ローディング開始.
            StartCoroutine(LoadAsyncWait(token, cacheCallback));
            //ロード中の識別として登録します.
            loadingAsyncList_.Add(path.GetHashCode());

            //ロード開始
            return true;
        }

        //------------------------------------------------------
        /// <summary>
        /// ロード＆インスタンスを行う
        /// 
        /// param　    path        パス.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  リソースObject.
        /// </summary>
        //------------------------------------------------------
        public Object LoadAndInstantiate(string path, bool cache = false)
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                // Passes instantiate as true, so the bundle path returns a new copy of the cached
                // object.
                return LoadFromAssetBundle(path, true);
            }

            //キャッシュ使用
            if (cache)
            {
                //output パラメーター
                Object obj = null;

                //ファイルパスから識別コードを作成する
                int code = path.GetHashCode();
                if (cacheDict_.ContainsKey(code))
                {
                    //ロードして同じパスならキャッシュ有り.
                    if (cacheDict_[code] != null && cacheDict_.TryGetValue(code, out obj))
                    {
                        // Each call returns a new instance while cacheDict_ keeps the original
                        // asset.
                        return Object.Instantiate(obj);
                    }

                    Debug.SysLogWarning(string.Format("Dictionary.TryGetValue({0}) == false", code));
                    return null;
                }
                else
                {
                    //ロードを行う.
                    obj = Resources.Load(path);
                    if (obj == null)
                    {
                        Debug.SysLogError("Load Failed path:" + path);
                        return null;
                    }

                    if (!cacheDict_.ContainsKey(code))
                    {
                        //DontSaveInEditor & NotEditable と同じ
                        obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
                        //辞書に登録.
                        cacheDict_.Add(code, obj);
                    }

                    return Object.Instantiate(obj);
                }
            }
            //キャッシュを使わない
            else
            {
                //ロードを行う.
                Object obj = Resources.Load(path);
                if (obj == null)
                {
                    Debug.SysLogError("Load Failed path:" + path);
                    return null;
                }

                // Without caching the loaded asset is not kept here; only the instance is
                // returned.
                return Object.Instantiate(obj);
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// ロード＆インスタンスを行う
        /// 
        /// param　    path        パス.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  リソースObject.
        /// </summary>
        //------------------------------------------------------
        public T LoadAndInstantiate<T>(string path, bool cache = false) where T : UnityEngine.Object
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                return LoadFromAssetBundle<T>(path, true);
            }

            //キャッシュ使用
            if (cache)
            {
                //output パラメーター
                T obj = null;

                //ファイルパスから識別コードを作成する
                int code = path.GetHashCode();
                if (cacheDict_.ContainsKey(code))
                {
                    //ロードして同じパスならキャッシュ有り.
                    Object src = null;
                    if (cacheDict_[code] != null && cacheDict_.TryGetValue(code, out src))
                    {
                        obj = src as T;
                        // A cached object of the wrong type makes obj null, and null is returned.
                        return obj != null ? Object.Instantiate(obj) : null;
                    }

                    Debug.SysLogWarning(string.Format("Dictionary.TryGetValue({0}) == false", code));
                    return null;
                }
                else
                {
                    //ロードを行う.
                    obj = Resources.Load<T>(path);
                    if (obj == null)
                    {
                        Debug.SysLogError("Load Failed path:" + path);
                        return null;
                    }

                    if (!cacheDict_.ContainsKey(code))
                    {
                        //DontSaveInEditor & NotEditable と同じ
                        obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
                        //辞書に登録.
                        cacheDict_.Add(code, obj);
                    }

                    return Object.Instantiate(obj);
                }
            }
            //キャッシュを使わない
            else
            {
                //ロードを行う.
                T obj = Resources.Load<T>(path);
                if (obj == null)
                {
                    Debug.SysLogError("Load Failed path:" + path);
                    return null;
                }

                return Object.Instantiate(obj);
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期でロード＆インスタンスを行う.
        /// 
        /// param　    path        パス.
        /// param　    callback    コールバック.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  ロードを開始できたかどうか.
        /// </summary>
        //------------------------------------------------------
        public bool LoadAndInstantiateAsync(string path, UnityAction<Object> callback, bool cache = false)
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                // For bundle paths the copy is made inside the completion lambda of
                // LoadAsyncFromAssetBundle.
                return LoadAsyncFromAssetBundle(path, callback, true);
            }

            //非同期読み込みリクエストを行う
            ResourceRequest request = Resources.LoadAsync(path);
            if (request == null)
            {
                Debug.SysLogError("LoadAsync Failed path:" + path);
                return false;
            }

            //ロード管理トークン生成
            RequestToken token = new RequestToken(path, request, callback, true);

            //キャッシュ方法の変更
            UnityAction<object> cacheCallback = null;
            if (cache)
            {
                // When caching, RegisterCache stores the original asset from the token, not the
                // instance that the callback receives.
                cacheCallback = RegisterCache;
            }

            //独自ローディング開始.
            StartCoroutine(LoadAsyncWait(token, cacheCallback));
            //ロード中の識別として登録します.
            loadingAsyncList_.Add(path.GetHashCode());

            //ロード開始
            return true;
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期でロード＆インスタンスを行う.
        /// 
        /// param　    path        パス.
        /// param　    callback    コールバック.
        /// param　    cache       キャッシュするかどうか. 
        /// 戻り値 　  ロードを開始できたかどうか.
        /// </summary>
        //------------------------------------------------------
        public bool LoadAndInstantiateAsync<T>(string path, UnityAction<Object> callback, bool cache = false) where T : UnityEngine.Object
        {
            //AssetBundleの場合はテンポラリキャッシュか、ランタイムキャッシュするかどうか
            if (MgrAssetBundle.Instance.IsExistMapping(path))
            {
                return LoadAsyncFromAssetBundle(path, callback, true);
            }

            //非同期読み込みリクエストを行う
            ResourceRequest request = Resources.LoadAsync<T>(path);
            if (request == null)
            {
                Debug.SysLogError("LoadAsync Failed path:" + path);
                return false;
            }

            //ロード管理トークン生成
            RequestToken token = new RequestToken(path, request, callback, true);

            //キャッシュ方法の変更
            UnityAction<object> cacheCallback = null;
            if (cache)
            {
                cacheCallback = RegisterCache;
            }

            //独自ローディング開始.
            StartCoroutine(LoadAsyncWait(token, cacheCallback));
            //ロード中の識別として登録します.
            loadingAsyncList_.Add(path.GetHashCode());

            //ロード開始
            return true;
        }

        //------------------------------------------------------
        /// <summary>
        /// オブジェクト生成を直接行う
        /// 
        /// param　    path        パス.
        /// 戻り値     生成された GameObject
        /// </summary>
        //------------------------------------------------------
        public GameObject CreateGameObject(string path)
        {
            //ロードを行う.
            Object obj = Resources.Load(path);
            //ロードに失敗した.
            if (obj == null)
            {
                // Unlike Load, a missing asset returns null without logging, and this method
                // bypasses both caches and the bundle mapping.
                return null;
            }

            // The as cast gives null when the asset at the path is not a GameObject.
            return Object.Instantiate(obj) as GameObject;
        }

        //------------------------------------------------------
        /// <summary>
        /// コンポーネントを生成を直接行う
        /// 
        /// param　    path        パス.
        /// 戻り値     生成された Component
        /// </summary>
        //------------------------------------------------------
        public T CreateComponent<T>(string path) where T : Component
        {
            //ロードを行う.
            Object obj = Resources.Load(path);
            //ロードに失敗した.
            if (obj == null)
            {
                return null;
            }

            GameObject gameObj = Object.Instantiate(obj) as GameObject;
            // Null here also when the loaded asset is not a GameObject.
            if (gameObj == null)
            {
                return null;
            }

            //コンポーネントの取得を試みます.
            T component = gameObj.GetComponent<T>();
            // AddComponent is the fallback, so a prefab lacking T still yields a component; it is
            // added only to the new instance, not to the prefab.
            if (component == null)
            {
                //現在のゲームオブジェクトにコンポーネントを追加します.
                component = gameObj.AddComponent<T>();
            }

            return component;
        }

        //------------------------------------------------------
        /// <summary>
        /// 指定キャッシュを開放する
        /// 
        /// param　     path   パス.
        /// </summary>
        //------------------------------------------------------
        public void UnloadCache(string path)
        {
            //ハッシュを作る
            int code = path.GetHashCode();

            //辞書内に存在している.
            if (cacheDict_.ContainsKey(code))
            {
                Object obj = null;
                // The key is removed before the object is destroyed. References handed out earlier
                // by a cached Load point to the same object and compare as null afterwards.
                cacheDict_.TryGetValue(code, out obj);
                cacheDict_.Remove(code);
                if (obj != null)
                {
                    //今度は誰にも参照されていないアセットとして開放される.
                    obj.hideFlags = HideFlags.None;
                    //即開放
                    Object.Destroy(obj);
                }
            }
        }
        //------------------------------------------------------
        /// <summary>
        /// メモリに積まれているキャッシュをすべて破棄する
        /// </summary>
        //------------------------------------------------------
        public void UnloadCacheAll()
        {
            // Iterates over a copy of the keys, because removing from cacheDict_ while enumerating
            // its own Keys would throw InvalidOperationException.
            foreach (int code in new List<int>(cacheDict_.Keys))
            {
                Object obj = null;
                cacheDict_.TryGetValue(code, out obj);
                cacheDict_.Remove(code);
                if (obj != null)
                {
                    //今度は誰にも参照されていないアセットとして開放される.
                    obj.hideFlags = HideFlags.None;
                    //即開放
                    Object.Destroy(obj);
                }
            }

            // The loop has already emptied the dictionary; it is then replaced so the field is
            // never left null.
            cacheDict_.Clear();
            cacheDict_ = null;
            cacheDict_ = new Dictionary<int, Object>();
        }
        #endregion
    }
}
