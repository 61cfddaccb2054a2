/*
 * Application-wide root manager. InitializeOnce runs once until FinalizeOnce: it sets frame rate
 * and virtual screen size, obtains the other managers in a set order, registers the data tables,
 * loads saved data into UserData, then initializes text script, UI fade, camera, user data, tap
 * effect and localization. FinalizeOnce, also run on quit, destroys the managers newest first.
 */
using System;
using System.Collections.Generic;
using Prirobex;
using UnityEngine;

/// <summary>
/// mgr application.
/// </summary>
public class MgrApplication : MgrBase<MgrApplication> {
	/*---- public method ----*/
	public List<Block> GetSaveBlock() {
		// Built on first call only, so the list keeps the LocalSaveBlock object current at that
		// moment; InitializeOnce assigns loaded data before calling here.
		if(null == saveBlockList_) {
			saveBlockList_ = new List<Block>();
			saveBlockList_.Add(UserData.Instance.LocalSaveBlock);
		}
		return saveBlockList_;
	}

	/*---- private member ----*/
	List<MonoBehaviour> managerList_	= null;
  private List<Block> saveBlockList_ = null;
	bool initializeOnce_ = false;
	/*---- public method ----*/
	public static MgrApplication Instance {
		get {
			if (null == instance_) {
				instance_ = CreateManagerInstance("MgrApplication");
			}
			return instance_;
		}
	}

	/// <summary>
	/// Returns true only for the call that does the setup; later calls, such as from each
	/// SceneBase.Awake, return false until FinalizeOnce resets the flag.
	/// </summary>
	public bool InitializeOnce() {
		if (initializeOnce_) {
			return false;
		}
		
		Application.targetFrameRate = 60;
		Prirobex.MgrUI.VirtualScreen = new Vector2(960, 640);

		// FinalizeOnce walks this list from the end, destroying managers in reverse of this order.
		managerList_ = new List<MonoBehaviour>();
		if (null != managerList_) {
			// 生成
			managerList_.Add(MgrResource.Instance);
			managerList_.Add(MgrScene.Instance);
			managerList_.Add(MgrCamera.Instance);
			managerList_.Add(MgrUI.Instance);
			managerList_.Add(MgrStage.Instance);
			managerList_.Add(MgrEffect.Instance);
			managerList_.Add(MgrBGM.Instance);
			managerList_.Add(MgrSE.Instance);
			managerList_.Add(MgrVoice.Instance);
			managerList_.Add(MgrMovie.Instance);
			managerList_.Add(MgrPlayerPrefs.Instance);
			managerList_.Add(MgrTextScript.Instance);
			managerList_.Add(MgrLocalization.Instance);

			// Tables are registered only after the managers exist; SceneTable.RegistTable, for
			// one, reads MgrScene.Instance.
			SceneTable.RegistTable();
			BGMTable.RegistTable();
			SETable.RegistTable();
			VoiceTable.RegistTable();
			TextScriptTable.RegistTable();
			if (null != MgrPlayerPrefs.Instance) {

				var dictList = MgrPlayerPrefs.Instance.LoadAll();	// データロード
				// Only the first loaded dictionary is used; if nothing loads, LocalSaveBlock keeps
				// whatever value it had.
				if(null != dictList && 0 < dictList.Count){
					UserData.Instance.LocalSaveBlock = new SaveBlock(dictList[0]);
				}
				var saveBlockList = Instance.GetSaveBlock();
				MgrPlayerPrefs.Instance.InitializeOnce(saveBlockList.Count, false, saveBlockList);
			}
			if (null != MgrTextScript.Instance){
				MgrTextScript.Instance.InitializeOnce(new ConfigBase("TextScript/config"),CommandTable.commandArray_);
			}
			if (null != MgrUI.Instance) {
				MgrUI.Instance.CreateUIFadeController(UILayer.TopMost);
			}
			if (null != MgrCamera.Instance){
				MgrCamera.Instance.InitializeOnce();
			}
			// UserData is initialized after its save block is loaded, and localization then loads
			// the file for UserData.Language.
			UserData.Instance.Initialize();
			TapEffect.Instance.Initialize();
			MgrLocalization.Instance.LoadFile(UserData.Instance.Language);
		}
		initializeOnce_ = true;
		return true;
	}

	/// <summary>
	/// Player prefs are finalized before any manager object is destroyed; clearing the flag at the
	/// end lets InitializeOnce run again.
	/// </summary>
	public void FinalizeOnce() {
		SetDestroyFlag();
		MgrPlayerPrefs.Instance.FinalizeOnce();
		if (null != managerList_) {
			for (int i = managerList_.Count - 1; 0 <= i; --i) {
				if (null == managerList_[i]) {
					continue;
				}
				// Every manager's object is flagged (MgrBase.SetDestroyFlag by message, as the
				// managers share no non-generic base) and destroyed.
				var manager = managerList_[i];
				if (null != manager) {
					manager.gameObject.SendMessage("SetDestroyFlag", SendMessageOptions.DontRequireReceiver);
					UnityEngine.Object.Destroy(managerList_[i].gameObject);
				}
			}
		}
		UnityEngine.Object.Destroy(gameObject);
		MgrRoot.DestroyManagerRootObject();
		initializeOnce_ = false;
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart() {
		EnableUpdate(false);
	}
	
	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	protected override void OnApplicationQuit() {
		base.OnApplicationQuit();
		FinalizeOnce();
	}
	
	/// <summary>
	/// Raises the application focus event.
	/// </summary>
	/// <param name="focusStatus">If set to <c>true</c> focus.</param>
	void OnApplicationFocus(bool focusStatus) {
	}
	
	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause.</param>
	void OnApplicationPause(bool pauseStatus) {
	}
}
