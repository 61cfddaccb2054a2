/*
 * Runs screen transitions by Type. OuterTransition and InnerTransition each look up a handler in
 * their own dictionary, filled in OnInitialize: for FadeBlack and FadeWhite, outer starts a
 * coroutine fading the MgrUI fade controller out and inner one fading it in, each calling the
 * optional action once the controller reports IsComplete. Null entries do nothing; a Type missing
 * from a dictionary, such as FadeAlpha, only logs an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirobex;
using UnityEngine;
using UnityEngine.Events;

public class MgrTransition : MgrBase<MgrTransition> {
  /*
	 * for outer and inner
	 * */
	public enum Type {
		None,
		FadeBlack,
		FadeWhite,
		FadeAlpha,
		FadeAnimation,
		Dialog,
	}

	[Serializable]
	class Setting {
		public Type type_;
		public GameObject useObject_;	// 有効になっているUI
	}
	/*---- read/write property ----*/
	public static MgrTransition Instance {
		get {
			if (null == MgrTransition.instance_) {
				if(null == MgrApplication.Instance){
					MgrTransition.instance_ = CreateManagerInstance("MgrApplication");
				}
				else{
					MgrTransition.instance_ = MgrApplication.Instance.GetComponent<MgrTransition>();
				}
			}
			return MgrTransition.instance_;
		}
	}

	/*---- private member ----*/
  [SerializeField]
	Setting[] settings_;
	/// <summary>
	/// A null value accepts the type but starts nothing, so the action passed with it is never
	/// called.
	/// </summary>
	Dictionary<Type, UnityAction<Type, Action>> outerCallbackDict_;
	Dictionary<Type, UnityAction<Type, Action>> innerCallbackDict_;

  private Setting Find(Type type) {
    return Array.Find(settings_, (Setting match) => {
      return match.type_ == type;
    });
  }

	private void OnUpdateUIFadeOut(Type type, Action action){
		StartCoroutine(UpdateUIFadeOut(MgrUI.Instance.UIFadeInstance, type, action));
	}

	private void OnUpdateUIFadeIn(Type type, Action action){
		StartCoroutine(UpdateUIFadeIn(MgrUI.Instance.UIFadeInstance, type, action));
	}

  private void OnUpdateImmediateComplete(Type type, Action action){
  }

	/// <summary>
	/// Returns as soon as the handler has started its coroutine, before the fade ends; code that
	/// must wait belongs in action.
	/// </summary>
	private void StartTransitionImpl(Dictionary<Type, UnityAction<Type, Action>> dict, Type type, Action action) {
		if (dict.ContainsKey(type) == false) {
			Debug.SysLogError("!dict.ContainsKey(" + type.ToString() + ")");
			return;
		}
		if (dict[type] != null) {
			dict[type](type, action);
		}
	}

	public void OuterTransition(Type type, Action action = null) {
		StartTransitionImpl(outerCallbackDict_, type, action);
	}

	public void InnerTransition(Type type, Action action = null) {
		StartTransitionImpl(innerCallbackDict_, type, action);
	}

	public bool IsComplete() {
		return true;
	}

	/*---- protected method ----*/
	protected override void OnInitialize() {
    // Each map is built only once, since repeating Dictionary.Add with the same keys would throw.
    if (null == outerCallbackDict_) {
      outerCallbackDict_ = new Dictionary<Type, UnityAction<Type, Action>>();
      outerCallbackDict_.Add(Type.None, null);
      outerCallbackDict_.Add(Type.FadeBlack, OnUpdateUIFadeOut);
      outerCallbackDict_.Add(Type.FadeWhite, OnUpdateUIFadeOut);
      outerCallbackDict_.Add(Type.FadeAnimation, null);
      outerCallbackDict_.Add(Type.Dialog, null);
    }
    if (null == innerCallbackDict_) {
      innerCallbackDict_ = new Dictionary<Type, UnityAction<Type, Action>>();
      innerCallbackDict_.Add(Type.None, OnUpdateImmediateComplete);
      innerCallbackDict_.Add(Type.FadeBlack, OnUpdateUIFadeIn);
      innerCallbackDict_.Add(Type.FadeWhite, OnUpdateUIFadeIn);
      innerCallbackDict_.Add(Type.FadeAnimation, OnUpdateImmediateComplete);
      innerCallbackDict_.Add(Type.Dialog, OnUpdateImmediateComplete);
    }
  }

	/// <summary>
	/// Waits a frame, starts a 0.5 s fade, waits another frame, then polls IsComplete each frame
	/// before calling action.
	/// </summary>
	private IEnumerator UpdateUIFadeIn(UIFadeController fadectrl,Type type, Action action){

		yield return null;
		if(type == Type.FadeBlack){
			fadectrl.FadeIn(0.5f);
		}
		else if(type == Type.FadeWhite){
			fadectrl.WhiteIn(0.5f);
		}
		yield return null;
		while (!fadectrl.IsComplete) {
			yield return null;
		}
		if (action != null) action();
	}

	private IEnumerator UpdateUIFadeOut(UIFadeController fadectrl,Type type, Action action) {

		yield return null;
		if (type == Type.FadeBlack) {
			fadectrl.FadeOut(0.5f);
		}
		else if (type == Type.FadeWhite) {
			fadectrl.WhiteOut(0.5f);
		}
		yield return null;
		while (!fadectrl.IsComplete) {
			yield return null;
		}
		// Shop.BackTitle relies on this: its SetNext(TITLE) runs only after the fade-out
		// completes.
		if (action != null) action();
	}

}
