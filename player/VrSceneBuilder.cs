using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneBuilders;

/// <summary>
/// The VR scene as the engine's scene file would hold it: only the objects, components, field
/// references and event wiring that VrScene and the parts it holds use. The script state
/// (ScriptConfig) comes before the scene, so that its Awake runs first.
/// </summary>
public static class VrSceneBuilder
{
	/// <summary>Where the camera root stands, the girl across the table before it.</summary>
	static readonly Vector3 CameraPosition = new Vector3(0.0f, 1.2f, -1.0f);

	/// <summary>Builds the VR scene.</summary>
	public static void Build()
	{
		// The scene's own event system: the UI's one is off while in VR.
		new GameObject("EventSystem").AddComponent<EventSystem>();

		GameObject configObject = new GameObject("ScriptConfig");
		ScriptConfig scriptConfig = configObject.AddComponent<ScriptConfig>();

		GameObject fadeObject = new GameObject("Fade");
		Fade fade = fadeObject.AddComponent<Fade>();
		fade.image = CreateObject("FadeImage", fadeObject).AddComponent<Image>();
		fade.image.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

		GameObject root = new GameObject("VR");
		VrScene scene = root.AddComponent<VrScene>();

		// The camera: the root is placed by the scripts, the camera on it turns with the head.
		scene.cameraRoot = CreateObject("CameraRoot", root);
		scene.cameraRoot.transform.localPosition = CameraPosition;
		GameObject cameraObject = CreateObject("VrCamera", scene.cameraRoot);
		cameraObject.tag = "MainCamera";
		scene.vrCamera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<GvrHead>();
		scene.gesture = cameraObject.AddComponent<CameraGesture>();

		// The girl: her animator, face and head.
		scene.girl = CreateObject("Girl", root);
		scene.girl.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
		scene.girl.AddComponent<Animator>();
		scene.lipSyncController = scene.girl.AddComponent<LipSyncController>();
		scene.lipSyncController.face = CreateObject("Face", scene.girl).AddComponent<SkinnedMeshRenderer>();
		GameObject head = CreateObject("Head", scene.girl);
		head.transform.localPosition = new Vector3(0.0f, 1.1f, 0.0f);

		// The drink menu: a button per drink.
		scene.menuObject = CreateObject("Menu", root);
		scene.menuObject.AddComponent<Animator>();
		string[] drinks = { "HotCoffee", "IceCoffee", "MilkTea" };
		for (int i = 0; i < drinks.Length; ++i) {
			int drink = i;
			CreateButton(drinks[i] + "Button", scene.menuObject).onClick.AddListener(() => scene.DrinkOrder(drink));
		}

		// The cup on the table, one object per drink.
		GameObject cupObject = CreateObject("Cup", root);
		scene.cupObject = cupObject.AddComponent<CupObject>();
		scene.cupObject.drinks = new GameObject[drinks.Length];
		for (int i = 0; i < drinks.Length; ++i) {
			scene.cupObject.drinks[i] = CreateObject(drinks[i] + "Cup", cupObject);
		}

		// The in-VR config: its button opens the panel.
		GameObject vrConfigObject = CreateObject("VrConfig", root);
		scene.config = vrConfigObject.AddComponent<VrConfig>();
		scene.config.panel = CreateObject("ConfigPanel", vrConfigObject);
		CreateButton("ConfigButton", vrConfigObject).onClick.AddListener(() => scene.config.SetConfigActive(true));

		GameObject gogglesObject = CreateObject("GogglesSetting", root);
		scene.gogglesSetting = gogglesObject.AddComponent<GogglesSetting>();
		scene.gogglesSetting.countText = CreateText("GogglesCount", gogglesObject);

		// The subtitles, below or above the view by the subtitle position setting.
		GameObject textWindowObject = CreateObject("TextWindow", root);
		scene.textWindow = textWindowObject.AddComponent<TextWindow>();
		scene.textWindow.message = CreateText("Message", textWindowObject);
		scene.textWindow.positions = new Vector3[] { new Vector3(0.0f, -0.6f, 2.0f), new Vector3(0.0f, 0.6f, 2.0f) };

		scene.loadingObject = CreateObject("Loading", root);
		scene.loadingObject.SetActive(false);

		scene.waitingReply = BuildReply(root);
		scene.retryObject = BuildRetry(root, scene.gesture);
		scene.retryObject.gameObject.SetActive(false);

		scene.playEndObject = CreateObject("PlayEnd", root);
		scene.playEndObject.SetActive(false);
		scene.freePlayObject = CreateObject("FreePlayEnd", root);
		scene.freePlayObject.SetActive(false);

		// The control the user taps to start a conversation.
		CreateButton("CommuStart", root).onClick.AddListener(scene.CommuStart);

		// The script state: the voice group, the help text, the girl's head and her seats by favor.
		AudioMixer mixer = new AudioMixer();
		AudioMixerGroup voiceGroup = new AudioMixerGroup();
		voiceGroup.name = "Master/Voice";
		mixer.groups.Add(voiceGroup);
		scriptConfig.AudioMixer = mixer;
		scriptConfig.helpText = CreateText("HelpText", root);
		scriptConfig.girlHead = head.transform;
		scriptConfig.seats = new ScriptConfig.Coord[] {
			new ScriptConfig.Coord(new Vector3(0.0f, 0.0f, 1.2f), new Vector3(0.0f, 180.0f, 0.0f)),
			new ScriptConfig.Coord(new Vector3(0.0f, 0.0f, 0.9f), new Vector3(0.0f, 180.0f, 0.0f)),
			new ScriptConfig.Coord(new Vector3(0.0f, 0.0f, 0.6f), new Vector3(0.0f, 180.0f, 0.0f)),
		};
	}

	//====================================================
	// Prompts
	//====================================================

	/// <summary>The reply prompt: nod or shake pictures, the two answers and the countdown that times it out.</summary>
	static WaitingReply BuildReply(GameObject root)
	{
		GameObject replyObject = CreateObject("WaitingReply", root);
		WaitingReply reply = replyObject.AddComponent<WaitingReply>();
		reply.yesHeadAnim = CreateAnimator("ReplyYesHead", replyObject);
		reply.noHeadAnim = CreateAnimator("ReplyNoHead", replyObject);
		reply.yesObj = CreateAnimator("ReplyYes", replyObject);
		reply.noObj = CreateAnimator("ReplyNo", replyObject);
		reply.countObj = CreateAnimator("ReplyCountFrame", replyObject);
		reply.countAnim = CreateAnimator("ReplyCount", reply.countObj.gameObject);
		// The count clip runs five seconds (one normalized time).
		reply.countAnim.speed = 0.2f;
		reply.count = reply.countAnim.gameObject;
		return reply;
	}

	/// <summary>The retry prompt: nod to play the next day, shake to end.</summary>
	static WaitingRetry BuildRetry(GameObject root, CameraGesture gesture)
	{
		GameObject retryObject = CreateObject("WaitingRetry", root);
		WaitingRetry retry = retryObject.AddComponent<WaitingRetry>();
		retry.gesture = gesture;
		retry.yesHeadAnim = CreateAnimator("RetryYesHead", retryObject);
		retry.noHeadAnim = CreateAnimator("RetryNoHead", retryObject);
		retry.yesObj = CreateAnimator("RetryYes", retryObject);
		retry.noObj = CreateAnimator("RetryNo", retryObject);
		retry.textObj = CreateAnimator("RetryText", retryObject);
		return retry;
	}

	//====================================================
	// Parts
	//====================================================

	static Animator CreateAnimator(string name, GameObject parent)
	{
		return CreateObject(name, parent).AddComponent<Animator>();
	}
}
