/*
 * Carries Android activity results from the Java side into Unity code. Initialize hands the
 * current activity a proxy listener, and the proxy's onActivityResult appends each result to a
 * static queue. Update then takes one entry per call and passes it to OnActivityResultListener.
 * The queue and the listener are both static, so every ActivityController instance shares them.
 */
using System;

using System.Collections.Generic;

using UnityEngine;



public class ActivityController {

	
	public struct OnActivityResultParam {

		public int requestCode;

		public int resultCode;

		public AndroidJavaObject data;

	}

	

	public static System.Action<OnActivityResultParam> OnActivityResultListener = null;

	private static List<OnActivityResultParam> mOnActivityResultParamList = new List<OnActivityResultParam>();



	/// <summary>
	/// Handles at most one queued result per call, so N pending results take N calls to drain. When
	/// no listener is subscribed, the entry is still removed and lost.
	/// </summary>
	public void Update() {

		if (0 < mOnActivityResultParamList.Count) {

			OnActivityResultParam param = mOnActivityResultParamList[0];

			if (null != OnActivityResultListener) {

				OnActivityResultListener(param);

			}

			mOnActivityResultParamList.Remove(param);

		}							

	}



	public void Initialize() {

		AndroidJavaClass cls_ = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		AndroidJavaObject obj_Activity_ = cls_.GetStatic<AndroidJavaObject>("currentActivity");

		try {

			obj_Activity_.Call("setListener", new ActivityListener());

		}catch(AndroidJavaException) {

			Debug.LogConsoleError("Exception ActivityController Initialize");

		}

	}

	

	public class ActivityListener : AndroidJavaProxy {

		public ActivityListener() : base("jp.co.fantasi_sta.develop.utility.ExActivityListener") {}

	

		public void onRestart() {

		}

	

		public void onStart() {

		}

	

		public void onResume() {

		}

	

		public void onPause() {

		}

		

		public void onStop() {

		}



		public void onActivityResult(int requestCode, int resultCode, AndroidJavaObject data) {

			Debug.Log("ActivityListener onActivityResult requestCode:" + requestCode + "resultCode:" + resultCode);

			OnActivityResultParam param = new OnActivityResultParam();

			param.requestCode = requestCode;

			param.resultCode = resultCode;

			param.data = data;

			mOnActivityResultParamList.Add(param);

		}

	}

}
