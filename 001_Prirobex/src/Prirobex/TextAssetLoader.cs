/*
 * Loads TextAssets from Resources by path, optionally through a cache held by a lazily created
 * singleton. Uncached loads call Resources.Load every time. Cached loads look up the path first
 * and store each successful load, so later cached calls for that path skip Resources. Destroy
 * releases the cache and drops the instance, and the next access starts with an empty cache.
 * LoadText wraps Load and returns the asset's text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// リソースから
    /// TextAssetを読み込むクラス
    /// </summary>
    public class TextAssetLoader
    {
        /// <summary>
        /// キャッシュ辞書<Hashコード,TextAsset>
        /// </summary>
        private Dictionary<int, TextAsset> cachedDict_;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TextAssetLoader()
        {
            // The field is always null at this point, so each instance starts with a new, empty
            // dictionary.
            if (this.cachedDict_ == null)
            {
                this.cachedDict_ = new Dictionary<int, TextAsset>();
            }
            this.cachedDict_.Clear();
        }
        #region 	プロパティ
        private static TextAssetLoader instance_ = null;

        public static TextAssetLoader Instance
        {
            get
            {
                if(instance_ == null)
                {
                    instance_ = new TextAssetLoader();
                }
                return instance_;
            }
        }
        #endregion	// プロパティ

        #region 	処理系
        /// <summary>
        /// パスからTextAssetを取得
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static TextAsset Load(string path, bool cached = false)
        {
            // Cached loads ask for a TextAsset as uncached ones do; nothing else at the path is
            // cached.
            if(cached)
            {
                if(TextAssetLoader.Instance != null)
                {
                    TextAsset ret = TextAssetLoader.Instance.GetCache(path);
                    // Under Unity's equality, a cached TextAsset that has since been destroyed
                    // also compares equal to null, so it is loaded again.
                    if(ret == null)
                    {
                        UnityEngine.Object srcObj = Resources.Load(path, typeof(TextAsset));
                        if(srcObj == null)
                        {
                            // Only the cached path reports a missing asset, through Debug.SysLog;
                            // the uncached path returns null without it.
                            Debug.SysLog(string.Format("srcObj({0}) = null, Error!!", path));
                            return null;
                        }
                        ret = srcObj as TextAsset;
                        if (ret != null)
                        {
                            TextAssetLoader.Instance.SetCache(path, ret);
                        }
                    }
                    return ret;
                }
                return null;
            }
            UnityEngine.Object obj = Resources.Load(path, typeof(TextAsset));
            if (obj != null)
            {
                return obj as TextAsset;
            }
            return null;
        }

        public static string LoadText(string path, bool cached = false)
        {
            TextAsset textAsset = TextAssetLoader.Load(path, cached);
            if (textAsset != null)
            {
                return textAsset.text.Clone() as string;
            }
            // A missing asset and an empty file both give string.Empty, so callers cannot tell
            // them apart.
            return string.Empty;
        }
        #endregion	// 処理系

        #region 	システムメソッド
        public static void Destroy()
        {
            if(TextAssetLoader.instance_ != null)
            {
                TextAssetLoader.instance_.Release();
                TextAssetLoader.instance_ = null;
            }
        }

        /// <summary>
        /// After Release alone, the instance has no dictionary: GetCache returns null and SetCache
        /// does nothing, so cached loads go to Resources every time.
        /// </summary>
        public void Release()
        {
            if (this.cachedDict_ != null)
            {
                this.cachedDict_.Clear();
            }
            this.cachedDict_ = null;
        }

        public TextAsset GetCache(string path)
        {
            if(this.cachedDict_ != null)
            {
                // Entries are keyed by the path's hash code, not by the path string.
                int key = path.GetHashCode();
                if(this.cachedDict_.ContainsKey(key))
                {
                    return this.cachedDict_[key];
                }
            }
            return null;
        }

        public void SetCache(string path, TextAsset textAsset)
        {
            if(this.cachedDict_!= null)
            {
                // An existing entry, such as one whose asset was unloaded, is replaced.
                this.cachedDict_[path.GetHashCode()] = textAsset;
            }
        }
        #endregion	// システムメソッド

    }
}
