/*
 * Sends HTTP requests whose URL is built from an enum code, posts an optional JSON body, and
 * passes the response to a callback. A request goes one of two ways. It can join a list that one
 * long-running coroutine sends one at a time, in order, resending the head after the error dialog
 * when retry is set. Or it can run in a coroutine of its own per call. Both ways share GetURL,
 * CreateWWWForm, CreateHeaders, the timeout check and ResultWWW, which picks a response reader by
 * request type. InitializeOnce must run before any response is read, because it builds the reader
 * table that GetResponse indexes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using MiniJSON;

namespace Prirobex
{
public class MgrHttpRequest : MgrBase <MgrHttpRequest>
{
	/// <summary>
	/// Receives the header dictionary by reference; when an auth key is set and this callback was
	/// given to InitializeOnce, it replaces the Basic authorization header CreateHeaders would
	/// otherwise add.
	/// </summary>
	public delegate void AuthDelegater(ref Dictionary <string, string> headers);

	/// <summary>
	/// 送信用.
	/// </summary>
	public class RequestToken
	{
		/// <summary>
		/// One queued request: Code picks the URL, Value the body, ResultFunction receives the
		/// response and Request picks how the body is read.
		/// </summary>
		private System.Enum					code_;
		private object						value_;
		private ResultDelegater				resultFunction_;
		private RequestType					requestType_ = RequestType.Text;


        /// <summary>
        /// Initializes a new instance of the MgrHttpRequest.RequestToken class.
        /// </summary>
        /// <param name="code">Code.</param>
        /// <param name="value">Value.</param>
        /// <param name="resultFunc">Result func.</param>
        /// <param name="request">Request.</param>
		public RequestToken (System.Enum code, object value, ResultDelegater resultFunc, RequestType request = RequestType.Text)
		{
			Code			= code;
			Value			= value;
			ResultFunction	= resultFunc;
			Request			= request;
		}

		public RequestType Request
		{
			set{requestType_ = value;}
			get{return requestType_;}
		}

		public System.Enum Code
		{
			set{code_ = value;}
			get{return code_;}
		}

		public object Value
		{
			set{value_ = value;}
			get{return value_;}
		}
		
		public ResultDelegater ResultFunction
		{
			set{resultFunction_ = value;}
			get{return resultFunction_;}
		}

	}
	/// <summary>
	/// Values 1 to 4 equal the ResponseType values of the same name, which GetResponse relies on
	/// when it casts one to the other and indexes the reader table.
	/// </summary>
	public enum RequestType
	{
		//ResponseType.ErrorTextと対応しない.
		Text			= 1,

		Texture			= 2,

		ByteArray		= 3,

		Custom			= 4,
	}
	public enum ResponseType
	{
		/// <summary>
		/// Reported when no reader is registered for the request type; it is also slot 0 of the
		/// reader table, which InitializeOnce never fills.
		/// </summary>
		ErrorText	= 0,
		Text		= 1,
		Texture		= 2,
		ByteArray	= 3,
		Custom		= 4,
	}
	/// <summary>
	/// Called only when a request finished without error; value can be null when the reader found
	/// nothing, with responseType still naming the request's type.
	/// </summary>
	public delegate void ResultDelegater(object value, ResponseType responseType);

    public const string keyURL = "URL";
    public const string keyExtension = "Extension";
    public const string keyEncryptKey = "EncryptKey";
    public const string keyDecryptKey = "DecryptKey";
    public const string keyAuthKey = "Auth";

	/// <summary>
	/// Seconds of summed frame time a request may take before UpdateErrorOrTimeout gives up; at 60
	/// frames per second that is about 900 frames.
	/// </summary>
	const float			TIMEOUT				= 15f;


    UnityEngine.Coroutine			requestSyncCoroutine_ = null;

    /// <summary>
    ///  通信が接続したか.
    /// </summary>
    bool					connectFinished_ = false;

    /// <summary>
    /// リクエスト適用タイプの後に受け取るオブジェクト.
    /// </summary>
    GetResponseDelegater[]	responseObjectFuncArray_	= null;

	delegate object GetResponseDelegater(WWW www, ref ResponseType refResponseType);

	/// <summary>
	/// 引数はheaders
	/// </summary>
	AuthDelegater			authCallback_	= null;
	
    static string			url_	= string.Empty;

    static string			ext_	= string.Empty;

	string					encryptKey_	= string.Empty;

	string					decryptKey_	= string.Empty;

	string					authKey_	= string.Empty;

	bool					initialized_ = false;

	/// <summary>
	/// Holds the error text, the error-dialog flag and the retry flag shared by the queue
	/// coroutine, ResultWWW and the dialog's button callback.
	/// </summary>
	HttpRequestProperty		property_ = new HttpRequestProperty();

    /// <summary>
    /// 独自リクエスト格納用.
    /// </summary>
    List<RequestToken>		requestList_ = new List<RequestToken>();

	StringBuilder			builder_ = new StringBuilder();


    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static MgrHttpRequest Instance
    {
        get
        {
            if (instance_ == null)
                instance_ = CreateManagerInstance();

            return instance_;
        }
    }
	public static string URL
	{
		set
		{
			// The slash check runs on the raw value before ReplaceLocalDir, and a value without a
			// trailing slash gets one appended, so GetURL can append the code directly.
			if (!value.EndsWith("/"))
			{
				url_ = value.ReplaceLocalDir() + "/";
			}
			else
			{
				url_ = value.ReplaceLocalDir();
			}
		}
		get
		{
			return url_;
		}
	}

	/// <summary>
	/// 拡張子設定.
	/// </summary>
	/// <value>The include ext.</value>
	public static string Extension
	{
		set
		{
			ext_ = value;
		}
		get
		{
			return ext_;
		}
	}

	/// <summary>
	/// 暗号化キー.
	/// </summary>
	public string EncryptKey
	{
		set{encryptKey_ = value;}
		get{return encryptKey_;}
	}

	/// <summary>
	/// 複合化キー.
	/// </summary>
	public string DecryptKey
	{
		set{decryptKey_ = value;}
		get{return decryptKey_;}
	}

	/// <summary>
	/// Auth.
	/// </summary>
	public string AuthKey
	{
		set { authKey_ = value; }
		get { return authKey_; }
	}

	/// <summary>
	/// 接続が完了したか.
	/// </summary>
	public bool ConnectFinished
	{
		get
		{
		    return connectFinished_;
		}
		set
		{
		    // Once true it stays true and later assignments, false included, are ignored, so it
		    // only tells whether any request has ended, with or without error.
		    if (!connectFinished_)
		    {
		        connectFinished_ = value;
		    }
		}
	}

	/// <summary>
    /// リトライ許可
    /// </summary>
    public bool RequestRetry
    {
        get
        {
            return property_.requestRetry_; 
        }
        set
        {
            property_.requestRetry_ = value; 
        }
    }

	string GetURL(System.Enum code)
	{
		// Joins base URL, the enum's name and the extension; for example URL "base/", code Login
		// and Extension ".json" give "base/Login.json".
		builder_.Remove(0, builder_.Length);
    	builder_.Append(URL);
    	builder_.Append(code);
		builder_.Append(Extension);
		return builder_.ToString();
	}

	WWWForm CreateWWWForm(System.Enum code, object value)
	{
		if (value == null)
		{
		    return null;
		}

		// A non-empty string is sent unchanged as the JSON text; an empty string or any value that
		// is not a Dictionary<string, object> yields no form, and the request then goes out with
		// no post data.
		string json = value as string;
		if (string.IsNullOrEmpty(json))
		{
		    Dictionary<string, object> param = value as Dictionary<string, object>;
		    if (param == null)
		    {
		        return null;
		    }
		    try
		    {
		        json = Json.Serialize(param);
		    }
		    catch (Exception e)
		    {
		        Debug.SysLogWarning("ex:" + e.Message);
		        return null;
		    }
		}
		Debug.SysLog("json:" + json);
		// With an encrypt key the JSON is replaced by its encrypted Base64 form before it goes
		// into the single "json" field.
		if (!string.IsNullOrEmpty(EncryptKey))
		{
		    json = AESUtility.EncryptBase64(EncryptKey, json);
		    Debug.SysLog("Encrypt json:" + json);
		}

		WWWForm form = new UnityEngine.WWWForm();
		form.AddField("json", json);
		return form;
	}

	object GetResponseText(WWW www, ref ResponseType refResponseType)
	{
		// With a decrypt key the whole body text is decrypted; otherwise the raw text is returned.
		if (!string.IsNullOrEmpty(DecryptKey))
		{
			string decrypt = AESUtility.DecryptBase64(DecryptKey, www.text);
            Debug.SysLog("DecryptBase64 www.text:" + www.text + " -> text:" + decrypt);
			return decrypt;
		}
		else
		{
			return www.text;
		}
	}

	object GetResponseTexture(WWW www, ref ResponseType refResponseType)
	{
    	// A missing texture gives null, but the response type stays Texture rather than ErrorText,
    	// so callbacks must check the value too.
    	if (www.texture != null)
    	{
    	    return www.texture;
    	}
		return null;
	}

	object GetResponseByteArray(WWW www, ref ResponseType refResponseType)
	{
    	// An empty body counts as no data and gives null, again reported under ByteArray.
    	if (www.bytes != null && 0 < www.bytes.Length)
    	{
    	    return www.bytes;
    	}
		return null;
	}

	object GetResponseCustom(WWW www, ref ResponseType refResponseType)
	{
	    return null;
	}

	object GetResponse(WWW www, RequestType requestType, ref ResponseType refResponseType)
	{
		var func = responseObjectFuncArray_[(int)requestType];
		if (func != null)
        {
            // Set before the reader runs, so a reader can still change it through the ref
            // argument.
            refResponseType = (ResponseType)requestType;
			return func(www, ref refResponseType);
		}
		
		refResponseType = ResponseType.ErrorText;
		Debug.SysLogError("func = null, requestType:" + requestType + ", Error!!");
        return null;
	}

	bool ResultWWW(WWW www, string error, ResultDelegater resultFunc, RequestType request = RequestType.Text)
	{
		// A wait loop that broke on timeout or error leaves isDone false or error set; either way
		// the request counts as failed, a Retry dialog opens and the callback is skipped. The
		// dialog's button clears openErrorDialog_ and sets requestRetry_, which both coroutines
		// wait on.
		if(!www.isDone || !string.IsNullOrEmpty(error))
		{
			property_.openErrorDialog_ = true;
            Debug.SysLogError("!www.isDone or error:" + error);
            MgrDialog.Instance.Show(DialogType.NETWORK,
                                    new DialogInformation("Connecting Error", error, new string[]{"Retry"}),
                                    buttonText => {
                                        property_.openErrorDialog_ = false;
                                        property_.requestRetry_ = true;
                                    });
			return false;
		}

        if (resultFunc != null)
		{
            // Starts as ErrorText and is overwritten by GetResponse when a reader exists.
            var responseType = ResponseType.ErrorText;
            resultFunc(GetResponse(www, request, ref responseType), responseType);
		}

        return true;
	}

	Dictionary<string,string> CreateHeaders(WWWForm form)
	{
		//認証が必要な場合、Keyを元にしてにheadersを生成する.
		Dictionary<string,string> headers = null;
		// Starting from the form's own headers keeps the content type of the posted body; with no
		// form an empty set is used.
		if (form != null)
		{
			headers = form.headers;
		}
		else
		{
			headers = new Dictionary<string, string>();
		}
		
		if (!string.IsNullOrEmpty(AuthKey))
		{
			if(authCallback_ != null)
			{
				authCallback_(ref headers);
			}
			else
			{
				// Basic auth from the raw key; for example AuthKey "user:pass" gives "Basic
				// dXNlcjpwYXNz".
				headers["Authorization"] = "Basic " + System.Convert.ToBase64String(Encoding.ASCII.GetBytes(AuthKey));
			}
		}

		return headers;
	}

	void Initialize()
	{
		// Runs once per instance, so repeated OnInitialize calls do not start a second queue
		// coroutine.
		if(initialized_)
		{
			return;
		}
		initialized_ = true;

		if (requestSyncCoroutine_ == null)
        {
            requestSyncCoroutine_ = StartCoroutine(UpdateRequestSync());
        }
	}
	
	void Add(System.Enum requestCode, object value, ResultDelegater resultFunc, RequestType requestType = RequestType.Text)
	{
		// Appends at the tail while UpdateRequestSync always takes index 0, so queued requests go
		// out in the order added.
		requestList_.Add(new RequestToken(requestCode, value, resultFunc, requestType));
	}

	void Analysis(string text)
	{
		object json = null;
		try
		{
			json = Json.Deserialize(text);
		}
		catch(Exception e)
		{
			Debug.SysLogWarning("ex:" + e.Message);
		}

		// Missing keys fall back to empty strings; since the URL setter appends a slash, URL is
		// non-empty after this even without a URL key, so InitializeOnce will not read the config
		// again.
		URL				= json.ToString(keyURL,			string.Empty);
        Extension		= json.ToString(keyExtension,	string.Empty);
		EncryptKey		= json.ToString(keyEncryptKey,	string.Empty);
		DecryptKey		= json.ToString(keyDecryptKey,	string.Empty);
		AuthKey			= json.ToString(keyAuthKey,		string.Empty);

        MgrAssetBundle.URL	= json.ToString("AssetBundleURL",string.Empty);

		Debug.SysLog("URL:" + URL + ", Extension:" + Extension + ", MgrAssetBundle.URL:" + MgrAssetBundle.URL);
	}

	/// <summary>
	/// WWWから得られるエラーかタイムアウト待ち.
	/// </summary>
	/// <returns><c>true</c>, if error timeout was updated, <c>false</c> otherwise.</returns>
	/// <param name="www">Www.</param>
	/// <param name="error">Error.</param>
	/// <param name="waitTime">Wait time.</param>
	bool UpdateErrorOrTimeout(WWW www, ref string error, ref float waitTime)
	{
		if (!string.IsNullOrEmpty(www.error))
		{
		    error = www.error;
		    return true;
		}
		
		// WWW's own error is taken first and ends the wait at once; otherwise the frame deltas are
		// summed until they reach TIMEOUT.
		waitTime += Time.deltaTime;
		
		if (TIMEOUT <= waitTime)
		{
			error = "Crient Timeout";
			return true;
		}
		
        return false;
	}

	//HTTPリクエストコルーチン(同期).
    IEnumerator UpdateRequestSync()
    {
		string url = string.Empty;
		Dictionary<string, string> headers = null;
		RequestToken token = null;

		float waitTime = 0f;
        while (true)
        {
            // An empty queue just waits a frame; the loop never exits, so this coroutine runs as
            // long as the manager does.
            if (requestList_.Count <= 0)
            {
                yield return null;
                continue;
            }

            bool complete = false;

            token		= requestList_[0];
            url			= GetURL(token.Code);
            Debug.SysLog("requestSync url:" + url);

			waitTime	= 0f;
            property_.Reset(false);

			WWWForm form = CreateWWWForm(token.Code, token.Value);
            headers = CreateHeaders(form);

			// Posts the form data when a form exists and sends no post data otherwise; the error
			// goes into property_.error_ so ResultWWW sees it.
			using (WWW www = (form != null) ? new WWW(url, form.data, headers) : new WWW(url, null, headers))
            {
                while (!www.isDone)
                {
                    yield return null;
                	if (UpdateErrorOrTimeout(www, ref property_.error_, ref waitTime))
					{
                    	break;
					}
                }
                // Set even when the request failed or timed out.
                ConnectFinished = true;
				complete = ResultWWW(www, property_.error_, token.ResultFunction, token.Request);
                www.Dispose();
            }
			if (!complete)
			{
				// Holds the queue while the error dialog is open, so the retry flag its button
				// sets is seen before the token is removed or sent again.
				while(property_.openErrorDialog_)
				{
					yield return null;
				}
			}

			// On retry of a failed send the token stays at the head of the list and is sent again on
			// the next loop.
			if (complete || !property_.requestRetry_)
			{
			    requestList_.Remove(token);
				token = null;
			}

            yield return null;
        }
    }

	//HTTPリクエストコルーチン(非同期).
    IEnumerator UpdateRequestAsync(System.Enum code, object value,
                                   ResultDelegater resultFunc,
                                   RequestType requestType = RequestType.Text,
                                   bool retry = false)
    {
        // Each call runs in its own coroutine, so these requests run alongside each other and the
        // queue, sharing only property_'s dialog and retry flags.
        string url = GetURL(code);
        Debug.SysLog("requestAsync url:" + url);

		WWWForm form = CreateWWWForm(code, value);
        Dictionary<string,string> headers = CreateHeaders(form);

		float waitTime		= 0f;		
        string error		= string.Empty;
        bool complete		= false;

		using (WWW www = (form != null) ? new WWW(url, form.data, headers) : new WWW(url, null, headers))
        {
            while (!www.isDone)
            {
                yield return null;
                    
				if (UpdateErrorOrTimeout(www, ref error, ref waitTime))
				{
				    break;
				}
            }
            ConnectFinished = true;
            complete = ResultWWW(www, error, resultFunc, requestType);
            www.Dispose();
            
			// StartRequestAsync always passes false, so from there a failure only shows the
			// dialog; with retry true the same request starts again as a nested coroutine once the
			// dialog closes, repeating until one succeeds.
			if (!complete && retry)
			{
				while(property_.openErrorDialog_)
				{
					yield return null;
				}

				yield return StartCoroutine(UpdateRequestAsync(code, value, resultFunc, requestType, retry));

			}
        }
    }


	/// <summary>
	/// リクエスト
	/// </summary>
	/// <param name="requestCode">Request code.</param>
	/// <param name="resultFunc">Result function.</param>
	/// <param name="value">Value.</param>
	/// <param name="requestType">Request type.</param>
	public static bool SendRequest(System.Enum requestCode, ResultDelegater resultFunc, 
	                               object value = null, RequestType requestType = RequestType.Text)
	{
		var mgr = Instance;
		if (mgr != null)
		{
			// The result is true whenever a manager exists; the request is only queued here, not
			// yet sent.
			return mgr.StartRequest(requestCode, resultFunc, value, requestType);
		}
		return false;
	}

	/// <summary>
	/// リクエスト(非同期).
	/// </summary>
	/// <param name="requestCode">Request code.</param>
	/// <param name="resultFunc">Result func.</param>
	/// <param name="value">Value.</param>
	/// <param name="requestType">Request type.</param>
	public static bool SendRequestAsync(System.Enum requestCode, ResultDelegater resultFunc,
	                                    object value = null, RequestType requestType = RequestType.Text)
	{
		var mgr = Instance;
		if (mgr != null)
		{
			return mgr.StartRequestAsync(requestCode, resultFunc, value, requestType);
		}
		return false;
	}

	public void InitializeOnce(int key, AuthDelegater authCallback = null)
	{
		// The config asset is read only while no base URL is set, so a URL set beforehand skips
		// it, and with it the keys and the asset bundle URL.
		if (string.IsNullOrEmpty(URL))
		{
			var filePath = GetValue(key);
        	Debug.SysLog("filePath:" + filePath);
        	var asset = MgrResource.Instance.LoadAndInstantiate(filePath, false) as TextAsset;
        	if (asset != null && !string.IsNullOrEmpty(asset.text))
        	{
            	Analysis(asset.text);
        	}
		}

		if (responseObjectFuncArray_ == null)
		{
			// Sized by the five ResponseType names, so every RequestType value indexes inside it.
			responseObjectFuncArray_ = new GetResponseDelegater[System.Enum.GetNames(typeof(ResponseType)).Length];
			responseObjectFuncArray_[(int)ResponseType.Text]		=this.GetResponseText;
			responseObjectFuncArray_[(int)ResponseType.Texture]		=this.GetResponseTexture;
			responseObjectFuncArray_[(int)ResponseType.ByteArray]	=this.GetResponseByteArray;
			responseObjectFuncArray_[(int)ResponseType.Custom]		=this.GetResponseCustom;
		}

		// Replaced on every call, so calling again without a callback removes one set earlier.
		authCallback_						= authCallback;
	}

	public bool StartRequest(System.Enum requestCode, ResultDelegater resultFunc, 
	                         object value = null, RequestType requestType = RequestType.Text)
	{
        Add(requestCode, value, resultFunc, requestType);
        return true;
	}

    /// <summary>
    /// Starts the request async.
    /// </summary>
    /// <returns><c>true</c>, if request async was started, <c>false</c> otherwise.</returns>
    /// <param name="requestCode">Request code.</param>
    /// <param name="resultFunc">Result func.</param>
    /// <param name="value">Value.</param>
    /// <param name="requestType">Request type.</param>
    public bool StartRequestAsync(System.Enum requestCode, ResultDelegater resultFunc, 
		                               object value = null, RequestType requestType = RequestType.Text)
    {
        StartCoroutine(UpdateRequestAsync(requestCode, value, resultFunc, requestType, false));
		return true;
    }


    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    {
        // Drops only waiting requests; one already being sent keeps running, because the coroutine
        // holds its own reference and its later Remove finds nothing.
        if (requestList_ != null)
        {
            //残っているリクエストの中止作業
			requestList_.Clear();
        }
    }
    
    protected override void OnInitialize()
    {
        // Clearing before Initialize means a re-initialized manager starts with an empty queue.
        Clear();
        Initialize();
    }
}
}
