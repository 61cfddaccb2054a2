/*
 * Switches between scenes identified by integer level keys, which GetValue turns into scene names.
 * Setting Next, usually through SetNext, is the trigger. UpdateCoroutine, started from
 * OnInitialize, checks every frame, and when nextKey_ is a positive, valid key it first unloads
 * the additive scenes recorded in asyncDict_. It then loads the next scene in Single mode and
 * shifts the keys: prev takes the old current, current takes next, and next goes back to 0.
 * LoadAsync loads additive scenes and records them under their name's hash unless they are marked
 * dontDestroyOnLoad, which keeps them out of that release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Prirobex
{
    //******************************************
    /// <summary>
    /// シーンマネージャー
    /// </summary>
    //******************************************
    public class MgrScene : MgrBase<MgrScene>
    {
        //======================================================
        // デリゲート
        //======================================================
        #region DELEGATE

        //------------------------------------------------------
        /// <summary>
        /// タイトルへ戻る
        /// </summary>
        //------------------------------------------------------
        public delegate void ReturnToTitleDelegater();
        #endregion



        //======================================================
        // クラス インスタンス性
        //======================================================
        #region PROPERTY

        //------------------------------------------------------
        /// <summary>
        /// インスタンス.
        /// </summary>
        //------------------------------------------------------
        public new static MgrScene Instance
        {
            get
            {
                // Created lazily on first access; new hides the base Instance so callers get the
                // MgrScene type.
                if (instance_ == null) instance_ = CreateManagerInstance();

                return instance_;
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// 1つ前にロードしたレベル値.
        /// </summary>
        //------------------------------------------------------
        public int Prev { get { return prevKey_; } }

        //------------------------------------------------------
        /// <summary>
        /// 現在ロードしたレベル値.
        /// </summary>
        //------------------------------------------------------
        public int Current { get { return currentKey_; } }

        //------------------------------------------------------
        /// <summary>
        /// 次にロードするレベル値.
        /// </summary>
        //------------------------------------------------------
        public int Next
        {
            get { return nextKey_; }
            // Assigning the current key is ignored and Next keeps its old value. With current 3,
            // Next = 3 changes nothing, while Next = 5 lets UpdateCoroutine switch on its next
            // pass.
            set {
                //変更前と変更する値の違う時    
                if(currentKey_ != value)
                {
                    nextKey_ = value;
                }
            }
        }

        #endregion



        //======================================================
        // フィールド
        //======================================================
        #region PRIVATE_FIELD

        //メンバー変数
        int prevKey_;
        int currentKey_;
        /// <summary>
        /// 0 means no pending change; UpdateCoroutine acts only on values above 0, and UpdateLevel
        /// resets it to 0.
        /// </summary>
        int nextKey_;
        ReturnToTitleDelegater toTitleCallback_;
        /// <summary>
        /// Maps a scene-name hash to the name of an additive scene that ReleaseAsync will unload.
        /// An empty value marks a load that was requested but has not finished, or a scene that was
        /// already present.
        /// </summary>
        Dictionary<int, string> asyncDict_ = new Dictionary<int, string>();
        #endregion



        //======================================================
        // メソッド
        //======================================================
        #region PRIVATE_METHOD

        //------------------------------------------------------
        /// <summary>
        /// シーンの非同期ロード
        /// </summary>
        /// <param name="sceneName">シーン名</param>
        /// <param name="dontDestroyOnLoad">解放対象から外すかどうか</param>
        //------------------------------------------------------
        void AddScene(string sceneName, bool dontDestroyOnLoad)
        {
            //クラス作らなかったので一旦ただの文字列で良いかな?
            if (string.IsNullOrEmpty(sceneName)) return;

            //辞書のキーを生成
            int code = sceneName.GetHashCode();

            //辞書に要素を追加します
            if (asyncDict_.ContainsKey(code))
            {
                // A name already in asyncDict_ counts as requested or loaded, and nothing more
                // happens. dontDestroyOnLoad requests add no key, so repeats of them go on to the
                // scene check.
                return;
            }
            else if (!dontDestroyOnLoad)
            {
                //プラスチェックかつdontDestroyOnLoadOnLoadがないとき
                asyncDict_.Add(code, string.Empty);
            }

            //既に存在しているシーンはロードしない.
            Scene findScene = SceneManager.GetSceneByName(sceneName);
            // The placeholder was added before this check, so a scene that is already open still
            // gets an empty entry, which ReleaseAsync skips and clears. A result equal to
            // default(Scene) means no scene of that name is present.
            if(findScene != default(Scene))
            {
                return;
            }

            //非同期にロードを開始
            StartCoroutine(LoadSceneAsync(sceneName, dontDestroyOnLoad));
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期ロード済みシーンの開放
        /// </summary>
        //------------------------------------------------------
        IEnumerator ReleaseAsync()
        {
            //何かの処理待ちを入れる場合があるかもしれないので
            yield return null;

            //どうもキーだと扱い辛いので名前を抽出するように対応
            var sceneNames = new string[asyncDict_.Count];
            // Copied into an array first because the loop yields between scenes, while Unload and
            // LoadSceneAsync can change asyncDict_ in the meantime.
            asyncDict_.Values.CopyTo(sceneNames, 0);

            for (int i = 0; i < sceneNames.Length; ++i)
            {
                //ダミー用の空文字は省く
                if (!string.IsNullOrEmpty(sceneNames[i]))
                {
                    //まだシーンが存在している場合は開放.
                    Scene scene = SceneManager.GetSceneByName(sceneNames[i]);
                    if (scene != default(Scene))
                    {
                        SceneManager.UnloadScene(scene.name);
                    }
                }
                // One frame per entry, including skipped placeholders.
                yield return null;
            }

            // Clear also drops entries for loads still running; LoadSceneAsync adds the name again
            // when such a load finishes.
            asyncDict_.Clear();
        }

        //------------------------------------------------------
        /// <summary>
        /// シーンの変更
        /// </summary>
        //------------------------------------------------------
        void ChangeScene()
        {
            // An empty name skips the load, but UpdateCoroutine still calls UpdateLevel
            // afterwards, so the keys shift anyway.
            string sceneName = GetNextValue();
            if (!string.IsNullOrEmpty(sceneName))
            {
                // Logs the keys, not the scene names.
                Debug.Log(string.Format("currentScene:{0} → nextScene:{1}", Current, Next));
                //LoadSceneMode.Single ロードを開始するとアクティブなシーン以外は削除される
                SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// パラメーターの更新
        /// </summary>
        //------------------------------------------------------
        void UpdateLevel()
        {
			// Order matters: prev must copy current before current is overwritten. With prev 1,
			// current 3 and next 5, the result is prev 3, current 5 and next 0.
			prevKey_ = currentKey_;
			currentKey_ = nextKey_;

            //初期化処理
            nextKey_ = 0;
        }
        #endregion


        #region MANIPULATE_METHOD

        //------------------------------------------------------
        /// <summary>
        /// シーン名の取得
        /// </summary>
        /// <returns>シーン名</returns>
        //------------------------------------------------------
        public string GetPrevValue()
        {
            return GetValue(prevKey_);
        }

        //------------------------------------------------------
        /// <summary>
        /// シーン名の取得
        /// </summary>
        /// <returns>シーン名</returns>
        //------------------------------------------------------
        public string GetCurrentValue()
        {
            return GetValue(currentKey_);
        }

        //------------------------------------------------------
        /// <summary>
        /// シーン名の取得
        /// </summary>
        /// <returns>シーン名</returns>
        //------------------------------------------------------
        public string GetNextValue()
        {
            return GetValue(nextKey_);
        }

        //------------------------------------------------------
        /// <summary>
        /// 次にロードするシーンの登録
        /// </summary>
        /// <param name="level">
        /// 次にロードするシーンのキー
        /// </param>
        //------------------------------------------------------
        public void SetNext(int level)
        {
            // Keys that registerDict_ does not accept are rejected with an error before they reach
            // Next, which then applies its own filter against the current key.
            if (!registerDict_.IsValidate(level))
            {
                Debug.LogError("SetNext array index out of range level:" + level);
                return;
            }

            Next = level;
        }

        /// <summary>Sets the next scene by its table ID, whose value is the key Regist gave it.</summary>
        public void SetNext(System.Enum id)
        {
            SetNext(System.Convert.ToInt32(id));
        }

        //------------------------------------------------------
        /// <summary>
        /// アンロード処理
        /// </summary>
        /// <param name="level">レベル値.</param>
        /// <returns>True 成功  false 失敗</returns>
        //------------------------------------------------------
        public bool Unload(int level)
        {
            // キー値から名前の取得.
            string sceneName = GetValue(level);
            return Unload(sceneName);
        }

        //------------------------------------------------------
        /// <summary>
        /// シーンを解放する.
        /// </summary>
        /// <param name="sceneName">シーン名.</param>
        /// <returns>True 成功  false 失敗</returns>
        //------------------------------------------------------
        public bool Unload(string sceneName)
        {
            bool unloaded = false;
            //シーンを名前から見つける.
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (scene != default(Scene))
            {
                //シーンを解放
                unloaded = SceneManager.UnloadScene(scene.name);
            }

            //辞書から削除.
            int code = sceneName.GetHashCode();
            // The entry is removed whether or not the scene was found, so ReleaseAsync will not
            // try it again; the return value reflects only UnloadScene.
            if (asyncDict_.ContainsKey(code))
            {
                asyncDict_.Remove(code);
            }

            return unloaded;
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期ロードの開始
        /// </summary>
        /// <param name="level">レベル値</param>
        //------------------------------------------------------
        public void LoadAsync(int level, bool dontDestroyOnLoad = false)
        {
            //キー値から名前の取得.
            string sceneName = GetValue(level);

            //シーン登録
            AddScene(sceneName, dontDestroyOnLoad);
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期ロードシーンのロード完了チェック.
        /// </summary>
        /// <param name="level">リソースレベル管理値.</param>
        /// <returns>True 完了 false 途中</returns>
        //------------------------------------------------------
        public bool IsLoadAsyncComplete(int level)
        {
            // キー値から名前の取得.
            var sceneName = GetValue(level);
            return IsLoadAsyncComplete(sceneName);
        }

        //------------------------------------------------------
        /// <summary>
        /// 非同期ロードシーンのロード完了チェック.
        /// </summary>
        /// <param name="sceneName">シーン名.</param>
        /// <returns>True 完了 false 途中</returns>
        //------------------------------------------------------
        public bool IsLoadAsyncComplete(string sceneName)
        {
            //名前から存在しているシーンを検索する.
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (scene != default(Scene))
            {
                //isLoadedは、現在ロードされているかどうかを示します。
                return scene.isLoaded;
            }

            // A name with no scene yet, including one whose load has not started, reads as not
            // complete.
            return false;
        }

        //------------------------------------------------------
        /// <summary>
        /// タイトルに帰る
        /// </summary>
        //------------------------------------------------------
        public void ReturnToTitle()
        {
            // Does nothing until InitializeOnce has set a delegate.
            if (toTitleCallback_ != null)
            {
                toTitleCallback_();
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// タイトルへ戻る為のデリゲータを設定.
        /// </summary>
        /// <param name="delegater">タイトルへ戻るためのデリゲータ</param>
        //------------------------------------------------------
        public void InitializeOnce(ReturnToTitleDelegater delegater)
        {
            // A later call replaces the earlier delegate rather than adding to it.
            toTitleCallback_ = delegater;
        }

        //------------------------------------------------------
        /// <summary>
        /// ゲーム起動時からのレベル値の変更
        /// 起動時からのレベル値はロード時に変更します。
        /// </summary>
        /// <param name="level">現在のレベル値.</param>
        //------------------------------------------------------
        public void ChangeCurrent(int level)
        {
            // Only current changes. prev keeps its value, and the Next setter compares against the
            // new one.
            currentKey_ = level;
        }
        #endregion

        #region OVERRIDE_METHOD
        //------------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        //------------------------------------------------------
        protected override void OnInitialize()
        {
            //非同期ロード更新開始
            StartCoroutine(UpdateCoroutine());
        }
        #endregion

        #region COROUTINE
        //------------------------------------------------------
        /// <summary>
        /// 非同期ロード処理
        /// </summary>
        /// <param name="sceneName">シーン名</param>
        /// <param name="dontDestroyOnLoad">解放対象から外すかどうか</param>
        /// <returns>コルーチン</returns>
        //------------------------------------------------------
        IEnumerator LoadSceneAsync(string sceneName, bool dontDestroyOnLoad)
        {
            //非同期ロード.
            //LoadSceneMode.Additive シーンを別途既存シーンに加算でロードします。
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            //非同期ロードが完了していない場合
            while (!operation.isDone)
            {
                // Checked once per frame.
                yield return null;
            }

            // Scenes marked dontDestroyOnLoad are never recorded, so ReleaseAsync leaves them
            // loaded across scene changes.
            if(!dontDestroyOnLoad)
            {
                int code = sceneName.GetHashCode();
                if (asyncDict_.ContainsKey(code))
                {
                    // Usually AddScene's empty placeholder, which gets the real name here. When
                    // ReleaseAsync or Unload removed the key during the load, the else branch adds
                    // it again.
                    asyncDict_[code] = sceneName;
                }
                else
                {
                    asyncDict_.Add(code, sceneName);
                }
            }
        }

        //------------------------------------------------------
        /// <summary>
        /// 更新処理
        /// </summary>
        /// <returns>コルーチン</returns>
        //------------------------------------------------------
        IEnumerator UpdateCoroutine()
        {
            //永久ループ
            while (true)
            {
                //次にロードするシーンが指定されている場合
                if (0 < nextKey_ && registerDict_.IsValidate(nextKey_))
                {
                    //非同期ロードの開放
                    yield return StartCoroutine(ReleaseAsync());

                    //シーンの変更
                    ChangeScene();

                    //パラメーターの更新
                    UpdateLevel();
                }

                // One check per frame. While a change is running, the yield on ReleaseAsync
                // suspends this loop until every recorded scene has been handled.
                yield return null;
            }
        }
        #endregion
    }
}
