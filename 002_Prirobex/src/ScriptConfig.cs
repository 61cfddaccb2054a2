using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Prirobex;

/// <summary>
/// The VR scene's script state, shared by the day-script commands: the messages, greetings and
/// named positions that the config script registers, the per-day counters, and the hand-offs to
/// the scene. Initialize runs once per VR scene, so what the config script fills stays for every
/// day; Reset runs at the start of each day.
/// </summary>
public class ScriptConfig : SingletonMonoBehaviour<ScriptConfig>
{
	//==================================================
	// types
	//==================================================
	/// <summary>
	/// A keyed voiced message registered by setMessage: the voice, its text, and the pose and face
	/// to play with it (empty for none).
	/// </summary>
	public class Msg
	{
		public int voice_id;
		public string msg;
		public string anim;
		public string face;

		public Msg(int voice_id, string msg, string anim, string face) {
			this.voice_id = voice_id;
			this.msg = msg;
			this.anim = anim;
			this.face = face;
		}
	}

	/// <summary>
	/// A position and a rotation (Euler angles), local to the parent of what is placed.
	/// </summary>
	[Serializable]
	public class Coord
	{
		public Vector3 pos;
		public Vector3 rot;

		public Coord(Vector3 pos, Vector3 rot) {
			this.pos = pos;
			this.rot = rot;
		}
	}

	/// <summary>
	/// Whether the scene watches the viewer looking away from the girl. Enable: watching; the scene
	/// sets Start once the viewer has looked away long enough; voice3D then plays a reaction and
	/// sets Wait.
	/// </summary>
	public enum LookAwayState
	{
		Disable,
		Enable,
		Start,
		Wait,
	}

	/// <summary>helloDic slots: ranks 0 to 2, 3 the greeting after a retry, 4 after 24 hours away.</summary>
	const int HELLO_SLOT_MAX = 5;
	/// <summary>Favor ranks of UserData.FavorRank.</summary>
	const int RANK_MAX = 3;

	//==================================================
	// set by the scene
	//==================================================
	/// <summary>The mixer whose "Voice" group takes the script's voices.</summary>
	public AudioMixer AudioMixer;
	/// <summary>Where help messages are shown.</summary>
	public Text helpText;
	/// <summary>The girl's head, turned toward the camera while she looks at it.</summary>
	public Transform girlHead;
	/// <summary>The girl's seats, by UserData.FavorRankForSeat (0 farthest).</summary>
	public Coord[] seats;

	/// <summary>The scene, the camera root and the girl's animator (set by VrScene.Start).</summary>
	public VrScene MainScene;
	public GameObject VrCamera;
	public Animator GirlAnim;

	//==================================================
	// script state
	//==================================================
	public Dictionary<string, Msg> msgDic = new Dictionary<string, Msg>();
	public Dictionary<int, List<string>> helloDic = NewLists<string>(HELLO_SLOT_MAX);
	public Dictionary<int, List<string>> byeDic = NewLists<string>(RANK_MAX);
	/// <summary>Line indices already used, by rank, so that lines do not repeat until all are used.</summary>
	public Dictionary<int, List<int>> helloExclusion = NewLists<int>(RANK_MAX);
	public Dictionary<int, List<int>> byeExclusion = NewLists<int>(RANK_MAX);
	public List<int> reactionExclusion = new List<int>();
	public Dictionary<string, Coord> coordDic = new Dictionary<string, Coord>();
	/// <summary>Bit 0: a retry or a next day asks for the retry greeting; 3 once it was given.</summary>
	public int retryHelloFlag;
	/// <summary>The favor that the day's choices added up to.</summary>
	public int IncreasedFavor;
	public LookAwayState lookAway = LookAwayState.Disable;

	/// <summary>3D settings of the voices: they sound from the girl.</summary>
	public Audio3DSettings AudioSetting { get; private set; }

	/// <summary>The drink the viewer ordered (-1 none yet).</summary>
	public int DrinkNumber { get { return MainScene.drinkNumber; } }
	/// <summary>The answer to the last choice: 0 yes, 1 no, 2 none.</summary>
	public int ReplyType { get { return MainScene.replyType; } }

	float lookWeight_;
	float lookTarget_;
	float lookSpeed_;
	Quaternion headPose_ = Quaternion.identity;
	Quaternion headTurned_ = Quaternion.identity;

	//==================================================
	// public method
	//==================================================
	/// <summary>Clears everything; the config script fills it anew.</summary>
	public void Initialize() {
		msgDic.Clear();
		helloDic = NewLists<string>(HELLO_SLOT_MAX);
		byeDic = NewLists<string>(RANK_MAX);
		helloExclusion = NewLists<int>(RANK_MAX);
		byeExclusion = NewLists<int>(RANK_MAX);
		reactionExclusion.Clear();
		coordDic.Clear();
		retryHelloFlag = 0;
		IncreasedFavor = 0;
		lookAway = LookAwayState.Disable;
	}

	/// <summary>Starts a day: no favor added yet, no look-away watching, no help shown.</summary>
	public void Reset() {
		IncreasedFavor = 0;
		lookAway = LookAwayState.Disable;
		HelpText(string.Empty);
	}

	public void SetupAudio() {
		AudioSetting = new Audio3DSettings();
		AudioSetting.parent_ = GirlAnim.gameObject;
	}

	public void SetCameraPosition(Vector3 pos, Vector3 rot) {
		VrCamera.transform.localPosition = pos;
		VrCamera.transform.localEulerAngles = rot;
	}

	public void SetCameraPosition(string key) {
		SetCameraPosition(coordDic[key].pos, coordDic[key].rot);
	}

	public void SetCharaPosition(Vector3 pos, Vector3 rot) {
		GirlAnim.transform.localPosition = pos;
		GirlAnim.transform.localEulerAngles = rot;
	}

	public void SetCharaPosition(string key) {
		SetCharaPosition(coordDic[key].pos, coordDic[key].rot);
	}

	/// <summary>The girl turns her head to the camera (or back) over time seconds.</summary>
	public void SetLookingCamera(bool look, float time) {
		lookTarget_ = look ? 1.0f : 0.0f;
		if (time <= 0.0f) {
			lookWeight_ = lookTarget_;
		}
		else {
			lookSpeed_ = 1.0f / time;
		}
	}

	public void LipSyncStart(WeakReference voice) {
		MainScene.lipSyncController.Play(voice);
	}

	public void LipSyncStop() {
		MainScene.lipSyncController.Stop();
	}

	public void HelpText(string text) {
		if (helpText != null) {
			helpText.text = text;
		}
	}

	public void MenuShow() {
		MainScene.menuObject.SetActive(true);
		MainScene.menuObject.GetComponent<Animator>().Play("scale_in");
	}

	public void DrinkHide() {
		MainScene.cupObject.SetActive(false, DrinkNumber);
	}

	/// <summary>The girl takes her seat, nearer the more she likes the viewer, and the drink is served.</summary>
	public void SitDown() {
		int rank = UserData.Instance.FavorRankForSeat();
		if (seats != null && rank < seats.Length) {
			SetCharaPosition(seats[rank].pos, seats[rank].rot);
		}
		MainScene.cupObject.SetActive(true, DrinkNumber);
	}

	public void Choice() {
		MainScene.ChoiceStart();
	}

	public void CommuStart() {
		MainScene.CommuStart();
	}

	/// <summary>The talk is over: looking away no longer draws a reaction.</summary>
	public void CommuEnd() {
		lookAway = LookAwayState.Disable;
	}

	public void LoadingEnd() {
		MainScene.LoadingEnd();
	}

	public void Retry() {
		MainScene.Retry();
	}

	public void Fin() {
		MainScene.StartCoroutine(MainScene.Fin());
	}

	/// <summary>At the bad end the girl no longer looks at the viewer nor minds being looked away from.</summary>
	public void BadEndSetting() {
		lookAway = LookAwayState.Disable;
		SetLookingCamera(false, 0.5f);
	}

	public void AddObject(GameObject obj) {
		MainScene.AddObject(obj);
	}

	//==================================================
	// private method
	//==================================================
	protected override void Update() {
		if (lookWeight_ < lookTarget_) {
			lookWeight_ = Mathf.Min(lookTarget_, lookWeight_ + lookSpeed_ * Time.deltaTime);
		}
		else if (lookTarget_ < lookWeight_) {
			lookWeight_ = Mathf.Max(lookTarget_, lookWeight_ - lookSpeed_ * Time.deltaTime);
		}
	}

	protected override void LateUpdate() {
		if (girlHead == null || MainScene == null) {
			return;
		}
		// An animator poses the head anew each frame; where none did, the pose before the last
		// turn is taken again, so that turns do not add up.
		if (girlHead.localRotation != headTurned_) {
			headPose_ = girlHead.localRotation;
		}
		girlHead.localRotation = headPose_;
		if (0.0f < lookWeight_) {
			var toCamera = Quaternion.LookRotation(MainScene.vrCamera.transform.position - girlHead.position);
			girlHead.rotation = Quaternion.Slerp(girlHead.rotation, toCamera, lookWeight_);
		}
		headTurned_ = girlHead.localRotation;
	}

	static Dictionary<int, List<T>> NewLists<T>(int count) {
		var dic = new Dictionary<int, List<T>>();
		for (int i = 0; i < count; ++i) {
			dic.Add(i, new List<T>());
		}
		return dic;
	}
}
