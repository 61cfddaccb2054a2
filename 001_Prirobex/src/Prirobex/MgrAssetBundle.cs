/*
 * Downloads and caches Unity asset bundles from a remote URL and loads individual assets out of
 * them. DownloadAll fetches a version bundle and then a mapping bundle. ReadWebVersion decides
 * which bundles must be downloaded again, and ReadWebMapping maps each resource path to a bundle.
 * OnCompleteLoadVersion then starts a download coroutine for every bundle in the mapping. Loaded
 * bundles are kept in referenceDict_, keyed by the hash of their URL and shared by the download,
 * LoadAsync and LoadCache paths. LoadAsync, LoadCache and HasCache rely on the mapping, so they
 * work only after the version load has completed.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prirobex {
	public class MgrAssetBundle : MgrBase<MgrAssetBundle> {
    public const string ASSETBUNDLE_VERSION_NAME = "AssetBundleVersion";
    /// <summary>
    /// Evaluates to "AssetBundleVersion.txt".
    /// </summary>
    public const string ASSETBUNDLE_VERSION_FILENAME = ASSETBUNDLE_VERSION_NAME + ".txt";
    public const string ASSETBUNDLE_MAPPING_FILENAME = "AssetBundleMapping.txt";

    public const string EXTERNALASSETS_PATH = "ExternalAssets";
    /// <summary>
    /// Evaluates to "Assets/ExternalAssets". Lower-cased and joined with a resource name, it is the
    /// prefix searched for among a bundle's asset names.
    /// </summary>
    public const string ASSETBUNDLE_DIRNAME = "Assets/" + EXTERNALASSETS_PATH;

    public const string keyURL = "AssetBundleURL";
        
    public const string PACKAGE_EXTENSION = ".unity";
  	public const int START_VERSION_NUMBER = 1;

    private const int MB = 1024 * 1024;
    /// <summary>
    /// 1024 * 1024 * 1024 = 1073741824 bytes, which still fits in an int.
    /// </summary>
    private const int ASSETBUNDLE_CACHING_SIZE = 1024 * MB;

    private const float DEFAULT_TIMEOUT_SEC = 30f;
    private const float DEFAULT_VERSION_CHECK_INTERVAL_SEC = 60f;

    private static string url_ = string.Empty;
    public static string URL { 
      get {
        return url_;
      }
      set {
        // The platform string is appended to the given base, and a trailing slash is added if
        // missing, so GetURL can append a file name directly.
        url_ = StringUtility.ReplaceLocalDir(value) + StringUtility.GetPlatformString();
        if(!url_.EndsWith("/")) {
          url_ += "/";
        }
        Debug.SysLog("URL:" + url_);
      }
    }

    public static MgrAssetBundle Instance { 
      get {
        if(instance_ == null) {
          // The instance is created on first access.
          instance_ = CreateManagerInstance();
        }
        return instance_;
      }
    }

    private float timeout_ = DEFAULT_TIMEOUT_SEC;
    public float TimeOutSec {
      get {
        return timeout_;
      }
      set {
        timeout_ = value;
      }
    }

    private float intervalSec_ = DEFAULT_VERSION_CHECK_INTERVAL_SEC;
    public float VersionCheckIntervalSec {
      get {
        return intervalSec_;
      }
      set {
        intervalSec_ = value;
      }
    }

    /// <summary>
    /// Bundle name to version number, as read from the web version list. ReadWebVersion replaces
    /// its contents, and a bundle missing from it is loaded with version 0.
    /// </summary>
    private Dictionary<string, int> versionDict_ = new Dictionary<string, int>();
    /// <summary>
    /// Keys are string hash codes of resource paths, not the paths themselves, so two paths with
    /// equal hashes share one entry. Values are indexes into assetBundleNameList_.
    /// </summary>
    private Dictionary<int, int> resourceToAssetBundleDict_ = new Dictionary<int, int>();
    private List<string> assetBundleNameList_ = new List<string>();

    /// <summary>
    /// Names still to be downloaded. An entry is removed only when its download yields a bundle, so
    /// a failed download keeps IsDownloading true.
    /// </summary>
    private List<string> downloadingFileNameList_ = new List<string>();
    public bool IsDownloading {
      get {
        return (0 < downloadingFileNameList_.Count) ? true : false;
      }
    }
    public bool IsDownloadComplete {
      get {
        if(((0 < versionDict_.Count)
          && (0 < resourceToAssetBundleDict_.Count))
          && !IsDownloading)
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Keyed by the hash of the bundle URL. IsExist and IsValidateCachedReference also compare the
    /// stored url_ and version_, because the key alone is only a hash.
    /// </summary>
    private Dictionary<int, AssetBundleReference> referenceDict_ = new Dictionary<int, AssetBundleReference>();

    /// <summary>
    /// The name is lower-cased and ".unity" is appended unless the original name already contains
    /// it. For example, "AssetBundleMapping.txt" becomes URL + "assetbundlemapping.txt.unity".
    /// </summary>
    private string GetURL(string assetName) {
      var builder = new System.Text.StringBuilder();
      Debug.SysLog("assetName:" + assetName);
      builder.Append(URL);
      builder.Append(assetName.ToLowerInvariant());
      if(assetName.IndexOf(PACKAGE_EXTENSION) < 0) {
        builder.Append(PACKAGE_EXTENSION);
      }
      return builder.ToString();
    }

    private Coroutine updateVersionCoroutine_;

    /// <summary>
    /// Each download passes its own countdown, which it sets to TimeOutSec before polling.
    /// </summary>
    private bool IsErrorOrTimeout(WWW wwwObject, ref string errorText, ref float progressTimeout) {
      if(!string.IsNullOrEmpty(wwwObject.error)) {
        errorText = wwwObject.error;
        return true;
      }
      // The countdown is never reset while polling, so it limits the total wait. With TimeOutSec
      // 30 at about 60 frames per second, a request fails after roughly 1800 frames.
      progressTimeout -= Time.deltaTime;
      if(progressTimeout <= 0f) {
        // The countdown is clamped to zero so a caller never sees a negative remaining time.
        progressTimeout = 0f;
        errorText = "Timeout";
        return true;        
      }
      return false;
    }

    private void ShowErrorDialog(string errorText) {
      var information = new DialogInformation("Download Error", errorText, new string[]{"Retry"});
      MgrDialog.Instance.Show(DialogType.NETWORK, information, delegate(string buttonText) {
      });      
    }

    private void CacheClear(Dictionary<string, object> dict) {
      // With no local versions there is nothing older to clear. This also covers the first run,
      // before any version list has been read.
      if(versionDict_.Count <= 0) {
        return;
      }
      string webURL = string.Empty;
      int webVersionNumber = 0;
      foreach(var kv in dict) {
        if(!versionDict_.ContainsKey(kv.Key)) {
          continue;
        }
        if(!int.TryParse(kv.Value.ToString(), out webVersionNumber)) {
          continue;
        }
        // A cache request is started for a bundle only when its web version is newer than the
        // local one, and it uses the old local version. For example, local 2 and web 3 request
        // version 2.
        if(versionDict_[kv.Key] < webVersionNumber) {
          webURL = GetURL(kv.Key);
          StartCoroutine(CacheClearCoroutine(webURL, versionDict_[kv.Key]));
        }
      }
    }

    private void ReadWebVersion(TextAsset textAsset) {
      Debug.SysLog("textAsset.text:" + textAsset.text);
      var jsonData = default(object);
      try {
        jsonData = MiniJSON.Json.Deserialize(textAsset.text);
      } catch(Exception exc) {
        Debug.SysLogWarning("Exception:" + exc + ", Message:" + exc.Message);
      }
      var dict = jsonData as Dictionary<string, object>;
      if(dict == null) {
        Debug.SysLogError("dict == null, Error!!");
        return;
      }
      // CacheClear has to run before versionDict_ is replaced, because it compares the web list
      // against the previous local versions.
      CacheClear(dict);

      var localVersionDict = new Dictionary<string, int>(this.versionDict_);
      versionDict_.Clear();
      downloadingFileNameList_.Clear();
      int versionNumber = 0;
      foreach(var kv in dict) {
        // Entries whose value does not parse as an int are left out of versionDict_ entirely.
        if(!int.TryParse(kv.Value.ToString(), out versionNumber)) {
          continue;
        }
        versionDict_.Add(kv.Key, versionNumber);
        // A bundle is queued when it is new, when its version went up, or when that exact version
        // is not in Unity's cache. For example, with local {"a":2} and web {"a":3,"b":1}, both "a"
        // and "b" are queued.
        if(!localVersionDict.ContainsKey(kv.Key)
          || localVersionDict[kv.Key] < versionNumber
          || !Caching.IsVersionCached(GetURL(kv.Key), versionNumber))
        {
          downloadingFileNameList_.Add(kv.Key);
        }
      }
    }

    private void ReadWebMapping(TextAsset textAsset) {
      Debug.SysLog("textAsset.text:" + textAsset.text);
      var jsonData = default(object);
      try {
        jsonData = MiniJSON.Json.Deserialize(textAsset.text);
      } catch(Exception exc) {
        Debug.SysLogWarning("Exception:" + exc + ", Message:" + exc.Message);
      }
      var dict = jsonData as Dictionary<string, object>;
      if(dict == null) {
        return;
      }
      // The mapping is rebuilt from scratch, so indexes from an earlier mapping are no longer
      // valid.
      resourceToAssetBundleDict_.Clear();
      assetBundleNameList_.Clear();
      foreach(var kv in dict) {
        // A repeated bundle name is logged and not appended, so its paths map to index Count-1,
        // which is the last bundle that was appended.
        if(assetBundleNameList_.Contains(kv.Key)) {
          Debug.SysLogError("already exist name:" + kv.Key);
        }else {
          assetBundleNameList_.Add(kv.Key);
        }
        var pathList = kv.Value as List<object>;
        string resourcePath = string.Empty;
        for(int index=0; index < pathList.Count; ++index) {
          resourcePath = pathList[index].ToString();
          var hash = resourcePath.GetHashCode();
          if(resourceToAssetBundleDict_.ContainsKey(hash)) {
            Debug.SysLogError("already exist name:"+resourcePath+", value:"+resourceToAssetBundleDict_[hash] + " -> "+ (assetBundleNameList_.Count-1));
            // When a path appears under more than one bundle, the later bundle wins.
            resourceToAssetBundleDict_[hash] = assetBundleNameList_.Count-1;
          }else {
            resourceToAssetBundleDict_.Add(hash, assetBundleNameList_.Count -1);
          }
        }
      }
    }

    private List<string> GetCacheLoadList() {
      // Returns the mapped bundles that are not queued for download, meaning those expected to
      // load from the cache.
      var cacheLoadList = assetBundleNameList_.FindAll(delegate(string assetBundleName) {
          var anyMatch = downloadingFileNameList_.Exists(delegate(string downloadingName) {
            return string.Equals(downloadingName, assetBundleName);
          });
          return !anyMatch;
      });
      return cacheLoadList;
    }

    private void OnCompleteLoadVersion(string error) {
      if(!string.IsNullOrEmpty(error)){
        Debug.SysLogError("error:"+error);
        return;
      }

      var cacheLoadList = GetCacheLoadList();
      // Every mapped bundle gets a coroutine: queued ones are fetched and the rest are loaded from
      // the cache. A version-load error is only logged, and no retry is made.
      for(int index=0; index < downloadingFileNameList_.Count; ++index) {
        StartCoroutine(DownloadAsyncImpl(downloadingFileNameList_[index]));
      }
      for(int index=0; index < cacheLoadList.Count; ++index) {
        StartCoroutine(DownloadAsyncImpl(cacheLoadList[index]));
      }
    }

    private bool IsExist(string url, int version) {
      int hashCode = url.GetHashCode();
      if(referenceDict_.ContainsKey(hashCode)) {
        var reference = referenceDict_[hashCode];
        return (string.Equals(reference.url_, url)
                && (reference.version_ == version)) ? true : false;
      }
      return false;
    }

    /// <summary>
    /// Unlike IsExist, this also requires the reference to pass IsValidate, so a stale entry makes
    /// the bundle load again.
    /// </summary>
    private bool IsValidateCachedReference(string url, int version) {
      int hashCode = url.GetHashCode();
      if(referenceDict_.ContainsKey(hashCode)) {
        var reference = referenceDict_[hashCode];
        if(reference.IsValidate()) {
          return (string.Equals(reference.url_, url)
                  && (reference.version_ == version)) ? true : false;
        }
      }
      return false;
    }

    private void RemoveCachedReference(string url) {
      int hashCode = url.GetHashCode();
      if(referenceDict_.ContainsKey(hashCode)) {
        // The reference is told to Remove before its entry is dropped from the dictionary.
        referenceDict_[hashCode].Remove();
        referenceDict_.Remove(hashCode);
      }
    }

    public bool IsExistMapping(string resPath) {
      if(string.IsNullOrEmpty(resPath)) {
        return false;
      }
      if(resourceToAssetBundleDict_.ContainsKey(resPath.GetHashCode())) {
        return true;
      }
      return false;
    }

    public bool LoadAsync(string resName, UnityAction<UnityEngine.Object> callback=null) {
      // An unmapped name gives -1 and so returns false.
      var refIndex = resourceToAssetBundleDict_.TryGetValue(resName.GetHashCode(), out int mappedIndex) ? mappedIndex : -1;
      if((refIndex < 0) || (assetBundleNameList_.Count <= refIndex)) {
        Debug.SysLogError("refIndex:" + refIndex + " is Array Index Out Of Bounds!!");
        return false;
      }
      StartCoroutine(LoadAsyncImpl(resName, callback));
      return true;
    }

    public void DownloadAll() {
      // Only one version load runs at a time. A second call stops the earlier coroutine before
      // starting a new one.
      if(updateVersionCoroutine_ != null) {
        StopCoroutine(updateVersionCoroutine_);
        updateVersionCoroutine_ = null;
      }
      var url = GetURL(ASSETBUNDLE_VERSION_NAME);
      updateVersionCoroutine_ = StartCoroutine(LoadVersionImpl(url, OnCompleteLoadVersion));
    }

    public bool HasCache(string resPath) {
      // resPath must be mapped, or the dictionary indexer throws. This only reports whether the
      // bundle's reference entry exists, not whether it is still valid.
      int dictIndex = resourceToAssetBundleDict_[resPath.GetHashCode()];
      string assetBundleName = assetBundleNameList_[dictIndex];
      var url = GetURL(assetBundleName);
      int urlhashCode = url.GetHashCode();
      return referenceDict_.ContainsKey(urlhashCode);
    }

    public UnityEngine.Object LoadCache(string resName) {
      var assetFilePath = ASSETBUNDLE_DIRNAME + "/" + resName;
      assetFilePath = assetFilePath.ToLowerInvariant();

      // Like HasCache, this requires a mapped name and an entry in referenceDict_ for its bundle.
      // Call HasCache first to avoid a KeyNotFoundException.
      int dictIndex = resourceToAssetBundleDict_[resName.GetHashCode()];
      string assetBundleName = assetBundleNameList_[dictIndex];
      var url = GetURL(assetBundleName);
      int urlhashCode = url.GetHashCode();
      var reference = referenceDict_[urlhashCode];
      if(!reference.IsValidate()) {
        return null;
      }
      var assetBundle = reference.weakRef_.Target as AssetBundle;
      var pathList = assetBundle.GetAllAssetNames();
      // The first asset name that contains the lower-cased path is used. For example, "UI/Icon"
      // looks for "assets/externalassets/ui/icon", which also matches "…/ui/icon.png".
      int pathIndex = Array.FindIndex(pathList,
            delegate(string match) {
              return (0 <= match.IndexOf(assetFilePath))? true : false;
            }
      );
      if(pathIndex < 0) {
        Debug.SysLogError("assetFilePath:" + assetFilePath + " is not found!!");
        return null;
      }
      return assetBundle.LoadAsset(pathList[pathIndex]);
    }

    private IEnumerator DownloadAsyncImpl(string assetBundleFileName) {
      string url = GetURL(assetBundleFileName);
      int version = (versionDict_.ContainsKey(assetBundleFileName))? versionDict_[assetBundleFileName] : 0;

      string errorText = string.Empty;
      if(Caching.enabled == true) {
        Caching.compressionEnabled = true;        
      }
      while (!Caching.ready) {
        yield return null;
      }
      // The download is skipped only when Unity's cache holds this version and the in-memory
      // reference is still valid for the same URL and version.
      if(Caching.IsVersionCached(url, version) && IsValidateCachedReference(url, version)) {
        yield break;
      }
      // A stale or mismatched reference is dropped before the new bundle replaces it.
      RemoveCachedReference(url);
      using(var wwwObject = WWW.LoadFromCacheOrDownload(url, version)) {
        float progressTimeout = TimeOutSec;
        while (!wwwObject.isDone) {
          yield return null;
          if(IsErrorOrTimeout(wwwObject, ref errorText, ref progressTimeout)) {
            ShowErrorDialog(errorText);
            // After an error the dialog is shown and the polling stops. The code then continues to
            // the null check on the bundle.
            break;
          }
        }
        var assetBundle = wwwObject.assetBundle;
        if(assetBundle == null) {
          Debug.SysLogError("assetBundle = null, url:" + url);
          yield break;
        }
        int urlhashCode = url.GetHashCode();
        // A load of the same bundle may have added it meanwhile; this reference replaces that one.
        this.referenceDict_[urlhashCode] = new AssetBundleReference(assetBundle, url, version);

        downloadingFileNameList_.Remove(assetBundleFileName);
      }
    }

    private IEnumerator LoadAsyncImpl(string resName, UnityAction<UnityEngine.Object> callback) {
      // The name must be mapped, which LoadAsync has already checked.
      int dictIndex = resourceToAssetBundleDict_[resName.GetHashCode()];
      string assetBundleName = assetBundleNameList_[dictIndex];
      string url = GetURL(assetBundleName);
      int version = (versionDict_.ContainsKey(assetBundleName))? versionDict_[assetBundleName] : 0;

      string errorText = string.Empty;
      if(Caching.enabled == true) {
        Caching.compressionEnabled = true;        
      }
      while (!Caching.ready) {
        yield return null;
      }
      int urlhashCode = url.GetHashCode();
      // An entry whose weak target was collected is dropped, so the bundle is loaded again.
      if(referenceDict_.ContainsKey(urlhashCode) && !referenceDict_[urlhashCode].IsValidate()) {
        RemoveCachedReference(url);
      }
      if(!referenceDict_.ContainsKey(urlhashCode)) {
        using(var wwwObject = WWW.LoadFromCacheOrDownload(url, version)) {
          float progressTimeout = TimeOutSec;
          while (!wwwObject.isDone) {
            yield return null;
            if(IsErrorOrTimeout(wwwObject, ref errorText, ref progressTimeout)) {
              ShowErrorDialog(errorText);
              yield break;
            }
          }
          // Another coroutine may have stored this bundle during the wait. In that case its
          // reference is reused and this download's bundle is not added.
          if(!IsExist(url, version)) {
            var assetBundle = wwwObject.assetBundle;
            if(assetBundle == null) {
              Debug.SysLogError("assetBundle = null, url:" + url);
              yield break;
            }
            this.referenceDict_.Add(urlhashCode, new AssetBundleReference(assetBundle, url, version));
          }
        }
      }
      var reference = referenceDict_[urlhashCode];
      var loadedBundle = reference.weakRef_.Target as AssetBundle;
      var assetFilePath = ASSETBUNDLE_DIRNAME + "/" + resName;
      assetFilePath = assetFilePath.ToLowerInvariant();
      var pathList = loadedBundle.GetAllAssetNames();
      int pathIndex = Array.FindIndex(pathList,
            delegate(string match) {
              return (0 <= match.IndexOf(assetFilePath))? true : false;
            }
      );
      if(pathIndex < 0) {
        Debug.SysLogError("assetFilePath:" + assetFilePath + " is not found!!");
        yield break;
      }
      // The callback fires only on success. Errors, a null bundle or a missing asset end the
      // coroutine without invoking it.
      var req = loadedBundle.LoadAssetAsync(pathList[pathIndex]);
      while (!req.isDone) {
        yield return null;
      }
      if(callback != null) {
        callback(req.asset);
      }
      yield break;
    }

    private IEnumerator LoadVersionImpl(string url, UnityAction<string> callback) {
      string errorText = string.Empty;
      using(WWW www = new WWW(url)) {
        float progressTimeout = TimeOutSec;
        while (!www.isDone) {
          yield return null;
          if(IsErrorOrTimeout(www, ref errorText, ref progressTimeout)) {
            Debug.SysLogError("error:" + errorText);
            yield break;
          }
        }
        var assetBundle = www.assetBundle;
        if(assetBundle == null) {
          Debug.SysLogError("assetBundle = null, error:" + www.error);
          yield break;
        }
        // The version bundle is read as a TextAsset named AssetBundleVersion. Unloading it with
        // false keeps the loaded text asset alive.
        var asset = assetBundle.LoadAssetAsync(ASSETBUNDLE_VERSION_NAME, typeof(TextAsset));
        while (!asset.isDone) {
          yield return null;
        }
        ReadWebVersion(asset.asset as TextAsset);
        assetBundle.Unload(false);

        // The mapping is fetched only after the version list, so downloadingFileNameList_ is
        // already up to date when OnCompleteLoadVersion calls GetCacheLoadList.
        url = GetURL(ASSETBUNDLE_MAPPING_FILENAME);
        using(WWW mappingWww = new WWW(url)) {
          progressTimeout = TimeOutSec;
          while (!mappingWww.isDone) {
            yield return null;
            if(IsErrorOrTimeout(mappingWww, ref errorText, ref progressTimeout)) {
              Debug.SysLogError("error:" + errorText);
              yield break;
            }
          }
          assetBundle = mappingWww.assetBundle;
          if(assetBundle == null) {
            Debug.SysLogError("assetBundle = null, error:" + mappingWww.error);
            yield break;
          }
          asset = assetBundle.LoadAssetAsync(ASSETBUNDLE_MAPPING_FILENAME, typeof(TextAsset));
          while (!asset.isDone) {
            yield return null;
          }
          ReadWebMapping(asset.asset as TextAsset);
          assetBundle.Unload(true);

          if(callback != null) {
            // This is reached only on success, so errorText is empty here.
            callback(errorText);
          }
        }
      }
    }

    private IEnumerator CacheClearCoroutine(string url, int version) {
      // The cache is requested with the old version and a crc argument of uint.MaxValue. Errors
      // are only logged.
      using(WWW www = WWW.LoadFromCacheOrDownload(url, version, uint.MaxValue)) {
        yield return www;
        if(!www.isDone || !string.IsNullOrEmpty(www.error)) {
          Debug.SysLogError("url:" + url + ", version:" + version + ", !www.isDone || www.error:" + www.error);
        }
      }
    }

    /// <summary>
    /// Re-reads only the version list, which refreshes versionDict_ and downloadingFileNameList_.
    /// It neither reloads the mapping nor starts any downloads.
    /// </summary>
    private IEnumerator UpdateVersion(string url) {
      string errorText = string.Empty;
      using(WWW www = new WWW(url)) {
        float progressTimeout = TimeOutSec;
        while (!www.isDone) {
          yield return null;
          if(IsErrorOrTimeout(www, ref errorText, ref progressTimeout)) {
            Debug.SysLogError("error:" + errorText);
            yield break;
          }
        }
        var assetBundle = www.assetBundle;
        if(assetBundle == null) {
          Debug.SysLogError("assetBundle = null, error:" + www.error);
          yield break;
        }
        var asset = assetBundle.LoadAssetAsync(ASSETBUNDLE_VERSION_NAME, typeof(TextAsset));
        while (!asset.isDone) {
          yield return null;
        }
        ReadWebVersion(asset.asset as TextAsset);
        assetBundle.Unload(false);
      }
    }
  }
}
