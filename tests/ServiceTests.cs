/*
 * Drives the framework's singleton managers through their public calls and checks what appears in
 * the scene afterwards. The managers cover dialogs, screen transitions, stage and effects,
 * resources, application lifetime, voice channels, movie, screenshot, input, camera and save
 * slots. Each test starts from a fresh engine and places any UI prefab it needs. It then advances
 * time with EngineHost.Step or RunSeconds, because most managers open, fade, load or destroy over
 * later frames rather than inside the call. Checks on destroyed objects use == null, which
 * UnityEngine.Object overloads to report destroyed objects, where Assert.Null would still see a
 * live reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prirobex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The framework's screen and system services, each started from its public call on the running
/// engine stand-in with the resources the game ships.
/// </summary>
public class ServiceTests : EngineTest
{
	public ServiceTests()
	{
		// xUnit makes one instance per test, so each test gets its own engine here; the save-slot
		// test starts it once more to act as a restart.
		StartEngine();
	}

	/// <summary>Puts a prefab of the resources in the scene, as a scene file holding it would.</summary>
	private static GameObject Place(string path)
	{
		// Clones the loaded prefab into the scene, after which the tests look its parts up under
		// the UI canvas.
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
	}

	//---------------------------------------------------------------------------
	// Dialogs
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrDialog_OpensQueuedRequestsInOrderAndAButtonAnswersWithItsLabel()
	{
		Place("UI/Dialog");
		Transform canvas = MgrUI.Instance.Canvas_.transform;
		GameObject panel = FindUnder(canvas, "CommonDialog/Panel");
		Assert.False(panel.activeSelf);

		var answers = new List<string>();
		// The first request opens at once and returns true; the second, made while the first is
		// up, returns false and waits its turn.
		Assert.True(MgrDialog.Instance.Show(DialogType.COMMON, new DialogInformation("First", "Go on?", new[] { "Yes", "No" }), answers.Add));
		Assert.False(MgrDialog.Instance.Show(DialogType.COMMON, new DialogInformation("Second", "Sure?", new[] { "OK" }), answers.Add));
		// The panel opens over later frames, hence the half second before checking. Labels fill
		// buttons in array order, so Button1 carries "No".
		EngineHost.RunSeconds(0.5f);

		Assert.True(panel.activeSelf);
		Assert.Equal("First", FindUnder(canvas, "CommonDialog/Panel/Title").GetComponent<Text>().text);
		Assert.Equal("Go on?", FindUnder(canvas, "CommonDialog/Panel/Description").GetComponent<Text>().text);
		Assert.Equal("No", FindUnder(canvas, "CommonDialog/Panel/Button1").GetComponent<Text>().text);

		// A click calls the callback with the clicked button's label.
		UIHost.Click(FindUnder(canvas, "CommonDialog/Panel/Button1"));
		Assert.Equal(new[] { "No" }, answers);
		EngineHost.RunSeconds(0.5f);

		// The second request opens once the first has closed.
		Assert.True(panel.activeSelf);
		Assert.Equal("Second", FindUnder(canvas, "CommonDialog/Panel/Title").GetComponent<Text>().text);
		Assert.Equal("OK", FindUnder(canvas, "CommonDialog/Panel/Button0").GetComponent<Text>().text);

		// Hide closes the open dialog without calling the callback, as the unchanged answers list
		// shows.
		MgrDialog.Instance.Hide(DialogType.COMMON);
		EngineHost.RunSeconds(0.5f);
		Assert.False(panel.activeSelf);
		Assert.Equal(new[] { "No" }, answers);
	}

	//---------------------------------------------------------------------------
	// Screen transitions
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrScreenTransition_ShowsAndHidesScreenUIsAndCompletesItsFades()
	{
		Place("UI/ScreenUI");
		// Creates the fade controller that the fades below use; its instance is checked as visible
		// after the fade to black.
		MgrUI.Instance.CreateUIFadeController(10);
		MgrScreenTransition transition = MgrScreenTransition.Instance;
		GameObject loading = FindUnder(MgrUI.Instance.Canvas_.transform, "LoadingScreen/Panel");

		// Show activates the panel within the call, while Hide only starts closing it, and the
		// panel goes inactive once time has run.
		Assert.True(transition.Show(ScreenUIType.Loading));
		Assert.True(loading.activeSelf);
		EngineHost.RunSeconds(0.5f);
		Assert.True(transition.Hide(ScreenUIType.Loading));
		EngineHost.RunSeconds(0.5f);
		Assert.False(loading.activeSelf);
		// Once closed it is no longer open, so hiding it again does nothing.
		Assert.False(transition.Hide(ScreenUIType.Loading));

		// A fade is incomplete right after it starts and complete after one second of frames.
		transition.OuterTransition(ScreenTransitionType.FadeBlack);
		Assert.False(transition.IsComplete());
		EngineHost.RunSeconds(1f);
		Assert.True(transition.IsComplete());
		Assert.True(MgrUI.Instance.UIFadeInstance.IsVisible);

		transition.InnerTransition(ScreenTransitionType.FadeWhite);
		EngineHost.RunSeconds(1f);
		Assert.True(transition.IsComplete());

		// The animation transition reports complete with no frame run at all.
		transition.OuterTransition(ScreenTransitionType.Animation);
		Assert.True(transition.IsComplete());
	}

	//---------------------------------------------------------------------------
	// Stage and effects
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrStageAndMgrEffect_PlaceAndRemoveBackgroundsAndEffects()
	{
		MgrStage stage = MgrStage.Instance;
		// Load sets the model's world position. Load2D puts the image under the canvas by anchored
		// position, and the shipped image's texture is 4 pixels wide.
		Assert.True(stage.Load("Model/cake", new Vector3(0f, 1f, 0f)));
		Assert.Equal(new Vector3(0f, 1f, 0f), stage.BackgroundObject.transform.position);
		Assert.True(stage.Load2D("UI/Blank", new Vector2(5f, 0f)));
		Assert.Equal(new Vector2(5f, 0f), ((RectTransform)stage.Background2DObject.transform).anchoredPosition);
		Assert.Equal(4, stage.Background2DObject.GetComponent<RawImage>().texture.width);

		// A second load replaces the model; a 2D image whose texture is missing leaves nothing behind.
		GameObject first = stage.BackgroundObject;
		Assert.True(stage.Load("Model/cake", Vector3.zero));
		int images = MgrUI.Instance.Canvas_.GetComponentsInChildren<RawImage>(true).Length;
		Assert.True(stage.Load2DAsync("UI/NoSuchImage", Vector2.zero));
		EngineHost.RunSeconds(0.5f);
		// The first model is gone once frames have run after the second Load. Load2DAsync still
		// returns true for the missing image but adds no RawImage, so the canvas count is
		// unchanged.
		Assert.True(first == null);
		Assert.Equal(images, MgrUI.Instance.Canvas_.GetComponentsInChildren<RawImage>(true).Length);
		// The image loaded in the background is the one placed: no second copy stays.
		Assert.True(stage.Load2DAsync("UI/Blank", Vector2.zero));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("BackgroundImage", stage.Background2DObject.name);
		Assert.Null(GameObject.Find("RawImage(Clone)"));

		GameObject model = stage.BackgroundObject;
		stage.DestroyBackground();
		// After DestroyBackground, one frame is enough for LoadAsync to place the model and set
		// IsLoadAlready, and for the old model to be gone.
		Assert.True(stage.LoadAsync("Model/cake", Vector3.zero));
		EngineHost.Step();
		Assert.True(model == null);
		Assert.True(stage.IsLoadAlready);
		Assert.NotNull(stage.BackgroundObject);

		var target = new GameObject("Target").transform;
		target.position = new Vector3(1f, 2f, 3f);
		// Play returns a WeakReference, which GetWeakReferenceToEffectBase turns back into the
		// effect. The following effect keeps its offset from the target each frame: with the
		// target moved to (2, 2, 3) and offset (0, 1, 0), one step puts it at (2, 3, 3).
		WeakReference follow = MgrEffect.Play("Model/cake", target, new Vector3(0f, 1f, 0f), true);
		WeakReference once = MgrEffect.Play("Model/cake", new Vector3(9f, 0f, 0f));
		EffectBase followEffect = MgrEffect.GetWeakReferenceToEffectBase(follow);
		target.position = new Vector3(2f, 2f, 3f);
		EngineHost.Step();
		Assert.Equal(new Vector3(2f, 3f, 3f), followEffect.transform.position);
		Assert.Equal(new Vector3(9f, 0f, 0f), MgrEffect.GetWeakReferenceToEffectBase(once).transform.position);

		// The effect that does not loop ends by itself; the looping one stays until destroyed.
		EngineHost.RunSeconds(1.5f);
		Assert.True(MgrEffect.GetWeakReferenceToEffectBase(once) == null);
		Assert.True(followEffect != null);
		// Destroy with a 0.5 second delay returns true at once, and the effect is gone after a
		// second has run.
		Assert.True(MgrEffect.Destroy(follow, 0.5f));
		EngineHost.RunSeconds(1f);
		Assert.True(followEffect == null);

		EffectBase last = MgrEffect.GetWeakReferenceToEffectBase(MgrEffect.Play("Model/cake", Vector3.zero, true));
		// DestroyAll takes effect by the next frame, hence the Step before the check.
		MgrEffect.DestroyAll();
		EngineHost.Step();
		Assert.True(last == null);
	}

	//---------------------------------------------------------------------------
	// Resources and the managers' lifetime
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrResource_MissingOrOtherTypedAssetsGiveNull_EveryLoadFinishes()
	{
		MgrResource resource = MgrResource.Instance;
		// Neither call throws for a missing asset. The callback still runs once, with null, and
		// IsLoadAsyncComplete turns true, so completion can be awaited even when nothing loads.
		resource.Preload("NoSuchAsset");
		var loaded = new List<UnityEngine.Object>();
		Assert.True(resource.LoadAndInstantiateAsync("NoSuchPrefab", loaded.Add));
		EngineHost.RunSeconds(0.5f);
		Assert.True(resource.IsLoadAsyncComplete);
		Assert.Equal(new UnityEngine.Object[] { null }, loaded);
		resource.ReleaseTemporaryCache();

		// An asset that exists but is not a GameObject loads through Load, yet
		// LoadAndInstantiate<GameObject> gives null for it.
		Assert.NotNull(resource.Load("Language/English", true));
		Assert.Null(resource.LoadAndInstantiate<GameObject>("Language/English", true));
	}

	[Fact]
	public void MgrApplication_FinalizeOnceFlagsAndDestroysTheManagers_ANewRootStays()
	{
		MgrApplication.Instance.InitializeOnce();
		EngineHost.Step();
		MgrResource resource = MgrResource.Instance;
		// Right after FinalizeOnce the resource manager still exists but IsValidate returns null;
		// it is destroyed by the next frame, while the root read after finalizing survives that
		// frame.
		MgrApplication.Instance.FinalizeOnce();
		Assert.Null(resource.IsValidate());
		GameObject root = MgrRoot.ManagerRootObject;
		EngineHost.Step();
		Assert.True(resource == null);
		Assert.True(root != null);
	}

	//---------------------------------------------------------------------------
	// Audio channels
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrVoice_ATakenOverChannelPlaysItsNewVoiceToTheEndAtFullVolume()
	{
		VoiceTable.RegistTable();
		MgrVoice voice = MgrVoice.Instance;
		var playing = new List<WeakReference>();
		// Four voices are started without a gap, so the next Play has to reuse a channel.
		foreach (var id in new[] { VoiceTable.ID.VO_BYE_A_01, VoiceTable.ID.VO_BYE_A_02, VoiceTable.ID.VO_BYE_A_03, VoiceTable.ID.VO_BYE_B_01 }) {
			playing.Add(voice.Play((int)id));
		}
		EngineHost.RunSeconds(0.3f);
		// Every channel is in use and the last one is fading out to stop: the next voice takes it over.
		voice.Stop(playing[3], 1f);
		// The new voice reuses the controller that is fading out to stop, so both references point
		// at the same object.
		var taken = (AudioController)voice.Play((int)VoiceTable.ID.VO_CONFIG_001).Target;
		Assert.Same(playing[3].Target, taken);
		// Another 0.35 seconds on, the reused channel still plays at the manager's Volume, so the
		// stop fade no longer applies to it.
		EngineHost.RunSeconds(0.35f);
		Assert.True(taken.IsPlaying);
		Assert.Equal(voice.Volume, taken.Volume);
	}

	//---------------------------------------------------------------------------
	// Movie
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrMovie_PlaysThroughTheFullScreenPlayerAndStops()
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured because the engine reports played movies there; the finally
		// block restores it even when an assertion fails.
		Console.SetOut(output);
		try
		{
			MgrMovie movie = MgrMovie.Instance;
			// A path without an extension is refused. With ".mp4" the movie counts as playing
			// after one frame and has ended two frames later.
			Assert.False(movie.Play("Movie/opening"));
			Assert.True(movie.Play("Movie/opening.mp4"));
			EngineHost.Step();
			Assert.True(movie.IsPlaying);
			EngineHost.Step();
			EngineHost.Step();
			Assert.False(movie.IsPlaying);

			Assert.True(movie.Play("Movie/ending.mp4"));
			EngineHost.Step();
			// Stop ends playback within the call, with no frame run.
			movie.Stop();
			Assert.False(movie.IsPlaying);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("[engine] movie Movie/opening.mp4", output.ToString());
	}

	//---------------------------------------------------------------------------
	// Screenshot
	//---------------------------------------------------------------------------
	[Fact]
	public void ScreenShotController_StoresUnderTheSaveFolderAndFreesTheCamera()
	{
		var go = new GameObject("ShotCamera");
		go.AddComponent<Camera>();
		var shot = go.AddComponent<ScreenShotController>();
		// One frame lets the new components start before Begin is called.
		EngineHost.Step();

		// Begin, Storage and End run in this order. The path Storage returns resolves under
		// dataDir_, and after End the camera has no target texture.
		shot.Begin();
		string path = shot.Storage("shots/shot.png");
		shot.End();

		Assert.Equal(Path.Combine(dataDir_, "shots", "shot.png"), Path.GetFullPath(path));
		Assert.Null(go.GetComponent<Camera>().targetTexture);
	}

	//---------------------------------------------------------------------------
	// Input and camera
	//---------------------------------------------------------------------------
	/// <summary>Records the gestures it is handed, under its name.</summary>
	private class Recorder : IInputGesture
	{
		private readonly string name_;
		private readonly List<string> log_;

		public Recorder(string name, List<string> log)
		{
			name_ = name;
			log_ = log;
		}

		/// <summary>
		/// Both recorders have order 0 and accept every gesture, so the log shows them called in
		/// the order they were added.
		/// </summary>
		public int Order { get { return 0; } }
		public bool IsGestureProcess(InputGesture inputGesture) { return true; }
		public void OnGestureDown(InputGesture inputGesture) { log_.Add(name_ + " down " + inputGesture.ScreenPosition); }
		public void OnGestureUp(InputGesture inputGesture) { log_.Add(name_ + " up"); }
		public void OnGestureDrag(InputGesture inputGesture) { log_.Add(name_ + " drag"); }
		public void OnGestureFlick(InputGesture inputGesture) { log_.Add(name_ + " flick " + inputGesture.DragDir); }
	}

	[Fact]
	public void MgrInput_DeliversButtonsTouchesAndGesturesAndMgrCameraMovesTheMainCamera()
	{
		MgrInput input = MgrInput.Instance;
		UnityEngine.Input.PressKey("space");
		EngineHost.Step();
		// The press shows as Jump down and held in the same frame, and the release as up one frame
		// later.
		Assert.True(MgrInput.GetButtonDown(MgrInput.ButtonType.Jump));
		Assert.True(MgrInput.GetButton(MgrInput.ButtonType.Jump));
		UnityEngine.Input.ReleaseKey("space");
		EngineHost.Step();
		Assert.True(MgrInput.GetButtonUp(MgrInput.ButtonType.Jump));

		var log = new List<string>();
		input.AddGesture(new Recorder("a", log));
		input.AddGesture(new Recorder("b", log));
		UnityEngine.Input.BeginTouch(3, new Vector2(100f, 100f));
		EngineHost.Step();
		int finger;
		// GetSingleTouch reports the finger id through its out parameter, here 3.
		Assert.Equal(new Vector2(100f, 100f), MgrInput.GetSingleTouch(out finger).position);
		Assert.Equal(3, finger);
		for(int i = 1; i <= 7; i++)
		{
			// Seven moves of (30, -10) take the finger from (100, 100) to (310, 30). The stroke
			// (210, -70), normalised, is about (0.949, -0.316), which prints as (0.9, -0.3).
			UnityEngine.Input.MoveTouch(3, new Vector2(100f + 30f * i, 100f - 10f * i));
			EngineHost.Step();
		}
		// The finger lifts where it last moved: the flick's direction is the whole stroke's.
		UnityEngine.Input.EndTouch(3, new Vector2(310f, 30f));
		EngineHost.Step();
		// A short tap just before a flick is no part of the flick.
		UnityEngine.Input.BeginTouch(6, new Vector2(600f, 600f));
		EngineHost.Step();
		UnityEngine.Input.EndTouch(6, new Vector2(600f, 600f));
		EngineHost.Step();
		UnityEngine.Input.BeginTouch(3, new Vector2(100f, 100f));
		// Here each move comes after its frame rather than before, and the flick direction still
		// comes out the same.
		for(int i = 1; i <= 7; i++)
		{
			EngineHost.Step();
			UnityEngine.Input.MoveTouch(3, new Vector2(100f + 30f * i, 100f - 10f * i));
		}
		EngineHost.Step();
		UnityEngine.Input.EndTouch(3, new Vector2(310f, 30f));
		EngineHost.Step();

		// Each handler gets down and then drag, and up comes before flick. Two strokes give two
		// flicks per handler, four in all.
		Assert.Equal(new[] { "a down (100.0, 100.0)", "b down (100.0, 100.0)", "a drag", "b drag" }, log.GetRange(0, 4));
		Assert.Equal(new[] { "a up", "b up", "a flick (0.9, -0.3)", "b flick (0.9, -0.3)" }, log.GetRange(log.Count - 4, 4));
		Assert.Equal(4, log.FindAll(entry => entry.Contains("flick")).Count);

		// Locked, no gesture reaches the handlers, and a finger lifted meanwhile is let go; unlocked,
		// the next tap comes through.
		UnityEngine.Input.BeginTouch(4, new Vector2(10f, 10f));
		EngineHost.Step();
		log.Clear();
		MgrInput.Lock();
		Assert.True(MgrInput.IsLock);
		UnityEngine.Input.EndTouch(4, new Vector2(10f, 10f));
		EngineHost.Step();
		Assert.Empty(log);
		MgrInput.Unlock();
		UnityEngine.Input.BeginTouch(5, new Vector2(10f, 10f));
		EngineHost.Step();
		Assert.Equal(new[] { "a down (10.0, 10.0)", "b down (10.0, 10.0)" }, log);

		// The camera is tagged MainCamera before MgrCamera moves it. At yaw 90 the forward
		// direction is +x, so MovePos(2) from the origin lands at (2, 0, 0), and setting pitch
		// afterwards keeps the yaw.
		var cam = new GameObject("Main").AddComponent<Camera>();
		cam.gameObject.tag = "MainCamera";
		MgrCamera.Instance.SetEulerAngleY(90f);
		MgrCamera.Instance.MovePos(2f);
		Assert.True((cam.transform.position - new Vector3(2f, 0f, 0f)).magnitude < 1e-4f);
		MgrCamera.Instance.SetEulerAngleX(30f);
		Assert.True(Mathf.Abs(cam.transform.eulerAngles.x - 30f) < 1e-3f);
		Assert.True(Mathf.Abs(cam.transform.eulerAngles.y - 90f) < 1e-3f);
	}

	//---------------------------------------------------------------------------
	// Save slots
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrPlayerPrefs_KeepsSlotsAndFlagsAcrossARestart()
	{
		var auto = new SaveBlock();
		var slot = new SaveBlock();
		MgrPlayerPrefs prefs = MgrPlayerPrefs.Instance;
		// Two blocks are registered; flags are kept per block index, here set on index 1 only.
		prefs.InitializeOnce(2, true, new List<Block> { auto, slot });
		auto.Days = 3;
		slot.Favor = 7;
		prefs.SetFlag(1, (int)SaveBlock.Flag.ReaScenarioUnlock);
		prefs.AutoSave();
		prefs.SaveBlock(1);
		prefs.Flush();
		Assert.False(slot.IsSave());

		// Fresh blocks after the restart show the values came back from storage: LoadAll lists
		// both blocks, AutoLoad fills the first and LoadBlock(1) fills the second.
		StartEngine();
		var auto2 = new SaveBlock();
		var slot2 = new SaveBlock();
		prefs = MgrPlayerPrefs.Instance;
		prefs.InitializeOnce(2, true, new List<Block> { auto2, slot2 });
		Assert.Equal(2, prefs.LoadAll().Count);
		prefs.AutoLoad();
		Assert.True(prefs.LoadBlock(1));
		Assert.Equal(3, auto2.Days);
		Assert.Equal(7, slot2.Favor);
		// The flag set on block 1 reads back there and not on block 0.
		Assert.True(prefs.IsFlag(1, (int)SaveBlock.Flag.ReaScenarioUnlock));
		Assert.False(prefs.IsFlag(0, (int)SaveBlock.Flag.ReaScenarioUnlock));
	}
}
