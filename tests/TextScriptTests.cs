using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Prirobex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The framework's own script tags, played through MgrTextScript on the running game: each test
/// plays a small script from tests/TextScript (seen by the engine as Resources/Test) and reads what
/// the commands changed in the UI, the audio managers, the save data and the other managers.
/// </summary>
public class TextScriptTests : EngineTest
{
	private readonly string resourcesDir_ = Directory.CreateTempSubdirectory("textscript-resources").FullName;
	/// <summary>Texts handed to MgrUI's draw callback (an array of option labels is joined by "|").</summary>
	private readonly List<string> drawn_ = new List<string>();
	/// <summary>Values handed to MgrUI's window callback.</summary>
	private readonly List<bool> windowVisible_ = new List<bool>();
	private readonly List<string> warnings_ = new List<string>();
	private readonly List<string> logs_ = new List<string>();

	public TextScriptTests()
	{
		LinkResources(resourcesDir_);
		LinkTestScripts(resourcesDir_);
		EngineHost.Start(resourcesDir_, dataDir_);
		MgrApplication.Instance.InitializeOnce();
		MgrTextScript.Instance.CmdTagMgr.InitializeOnce(new CommandBase[] { new Probe(), new Greet() });
		EngineHost.Step();
		MgrUI.Instance.DrawTextFunc = (text, arg) => {
			var lines = text as string[];
			drawn_.Add(lines != null ? string.Join("|", lines) : text as string);
		};
		MgrUI.Instance.VisibleWindowFunc = visible => windowVisible_.Add(visible);
		Application.logMessageReceivedThreaded += OnLog;
		Probe.events_.Clear();
		Probe.onBegin_ = null;
	}

	public override void Dispose()
	{
		Application.logMessageReceivedThreaded -= OnLog;
		base.Dispose();
		Directory.Delete(resourcesDir_, true);
	}

	private void OnLog(string condition, string stackTrace, LogType type)
	{
		logs_.Add(condition);
		if (type == LogType.Warning) {
			warnings_.Add(condition);
		}
	}

	/// <summary>Links beside the game's resources, as "Test", the test scripts and their blank placeholders.</summary>
	private static void LinkTestScripts(string dir, [CallerFilePath] string sourceFile = "")
	{
		Directory.CreateSymbolicLink(Path.Combine(dir, "Test"), Path.Combine(Path.GetDirectoryName(sourceFile), "TextScript"));
	}

	/// <summary>Runs frames until the condition holds (fails after the given seconds).</summary>
	private void RunUntilOrFail(Func<bool> condition, float seconds = 30f)
	{
		Assert.True(RunUntil(condition, seconds), "timed out: " + string.Join(", ", Probe.events_) + "\n" + string.Join("\n", logs_.GetRange(Math.Max(0, logs_.Count - 40), Math.Min(40, logs_.Count))));
	}

	private static bool Idle()
	{
		return MgrTextScript.Instance.GetLastContext() == null;
	}

	//---------------------------------------------------------------------------
	// Commands a script author adds beside the framework's
	//---------------------------------------------------------------------------
	/// <summary>&lt;probe n="…"/&gt;: notes its preload and its start, and lets the test look at that moment.</summary>
	private class Probe : CommandBase, ICommandPreload
	{
		public static readonly List<string> events_ = new List<string>();
		public static Action<int> onBegin_;

		public override string GetTagName()
		{
			return "probe";
		}

		public void Preload(CommandElement element)
		{
			events_.Add("preload " + element.GetValue("n"));
		}

		public override bool Begin(ScriptContext context, CommandElement element)
		{
			int n = int.Parse((string)element.GetValue("n"));
			events_.Add("begin " + n);
			if (onBegin_ != null) {
				onBegin_(n);
			}
			return base.Begin(context, element);
		}
	}

	/// <summary>&lt;greet/&gt;: replaced before the body by a text line and a probe.</summary>
	private class Greet : CommandBase, ICommandReplacer
	{
		public override string GetTagName()
		{
			return "greet";
		}

		public bool IsReplace(string currentLine)
		{
			return currentLine.Contains("<greet");
		}

		public string[] Replaces(object element)
		{
			return new[] { "Hello from greet", "<probe n=\"0\"/>" };
		}
	}

	//---------------------------------------------------------------------------
	// 1. Structure
	//---------------------------------------------------------------------------
	[Fact]
	public void Structure_RunsHeadReplacePreloadBodyAndLinks()
	{
		string note = null;
		string child = null;
		float secondProbeTime = 0f;
		float thirdProbeTime = 0f;
		Probe.onBegin_ = n => {
			if (n == 2) {
				// A wait set by a command holds the next line for that long.
				MgrTextScript.Instance.WaitTime = 1f;
				secondProbeTime = Time.time;
			}
			if (n == 3) {
				thirdProbeTime = Time.time;
			}
			if (n == 4) {
				note = MgrTextScript.Instance.CmdExDataMgr.Find<TextAsset>("Test/note".GetHashCode()).text;
				child = MgrTextScript.Instance.CmdExDataMgr.Find<TextAsset>("Test/child".GetHashCode()).text;
			}
		};

		Assert.NotNull(MgrTextScript.Instance.Play("Test/structure"));
		RunUntilOrFail(() => Probe.events_.Contains("begin 5"));
		RunUntilOrFail(Idle);

		Assert.Equal(new[] {
			"preload 0", "preload 1", "preload 4",
			"begin 0", "begin 1", "begin 2",
			"preload 3", "begin 3",
			"begin 4",
			"preload 5", "begin 5",
		}, Probe.events_);
		Assert.Contains("Hello from greet", drawn_);
		Assert.DoesNotContain(drawn_, text => text.Contains("//"));
		Assert.Contains(logs_, text => text.StartsWith("title Initialize"));
		Assert.Contains(warnings_, text => text.Contains("nosuchtag") && text.Contains("Unknown"));
		Assert.Equal("An external text.\n", note);
		Assert.StartsWith("<head>", child);
		Assert.InRange(thirdProbeTime - secondProbeTime, 1f, 1.5f);
	}

	//---------------------------------------------------------------------------
	// 2. Text
	//---------------------------------------------------------------------------
	[Fact]
	public void Text_DrawsLinesStylesSpeakerWaitsAndReadSkip()
	{
		var mgr = MgrTextScript.Instance;
		var text = mgr.CmdTextMgr;
		var seen = new Dictionary<int, string>();
		var times = new Dictionary<int, float>();
		Probe.onBegin_ = n => {
			times[n] = Time.time;
			seen[n] = text.CurrentText + "|" + text.TalkName + "|" + text.TextPosition + "|" + text.FlipX;
		};

		mgr.Play("Test/text");
		RunUntilOrFail(() => times.ContainsKey(3));
		Assert.Contains("Plain line", drawn_);
		Assert.Equal("<b></b><i></i><color=\"red\"></color><size=\"40\"></size>|Rea|left|True", seen[1]);
		Assert.Equal("|||False", seen[2]);
		// Auto play: a timed wait lasts the config's auto time (2 s), whatever its own time.
		Assert.InRange(times[3] - times[2], 1.9f, 2.2f);

		// A touch wait without auto play ends on the tap.
		mgr.Auto = false;
		EngineHost.RunSeconds(3f);
		Assert.False(times.ContainsKey(4));
		mgr.Touch = true;
		RunUntilOrFail(() => times.ContainsKey(4), 0.5f);

		// Skip play: a timed wait lasts the config's skip time (0.1 s).
		mgr.Skip = true;
		RunUntilOrFail(() => times.ContainsKey(5), 0.5f);
		Assert.InRange(times[5] - times[4], 0.05f, 0.2f);
		RunUntilOrFail(Idle);
		mgr.Skip = false;
		Assert.Equal(new[] { true, false }, windowVisible_);

		// Read skip: fast-forwards to the saved line with the UI hidden and the volumes recorded.
		bool skipping = false, canvasDuringSkip = true;
		float volumeDuringSkip = -1f;
		Probe.onBegin_ = n => {
			if (n == 1) {
				skipping = mgr.ReadSkip;
				canvasDuringSkip = MgrUI.Instance.Canvas_.enabled;
				volumeDuringSkip = MgrBGM.Instance.Volume;
			}
		};
		drawn_.Clear();
		float volume = MgrBGM.Instance.Volume;
		mgr.SetupReadSkip("Test/readskip", "Test/readskip", 6);
		mgr.RequestPlay();
		RunUntilOrFail(Idle);
		Assert.True(skipping);
		Assert.False(canvasDuringSkip);
		Assert.Equal(0f, volumeDuringSkip);
		Assert.False(mgr.ReadSkip);
		Assert.True(MgrUI.Instance.Canvas_.enabled);
		Assert.Equal(volume, MgrBGM.Instance.Volume);
		Assert.Contains("Resumed line", drawn_);
	}

	//---------------------------------------------------------------------------
	// 3. Choices and flags
	//---------------------------------------------------------------------------
	[Fact]
	public void Choices_HandOptionsRecordTheChoiceAndSkipRangesThatDoNotHold()
	{
		var mgr = MgrTextScript.Instance;
		MgrPlayerPrefs.Instance.SetFlag(5);

		mgr.Play("Test/choices");
		RunUntilOrFail(() => drawn_.Contains("Go left|Go right"));
		EngineHost.RunSeconds(1f);
		Assert.False(mgr.CmdSelectMgr.IsSelected);
		Assert.DoesNotContain("begin 1", Probe.events_);

		// The host wires each option's button to the manager's functions; the player taps the first.
		mgr.CmdSelectMgr.GetFunctions()[0]();
		RunUntilOrFail(Idle);

		Assert.Equal("left", mgr.CmdSelectMgr.Selected);
		Assert.True(MgrPlayerPrefs.Instance.IsFlag(3));
		Assert.False(MgrPlayerPrefs.Instance.IsFlag(5));
		Assert.Equal(new[] { "begin 1", "begin 3", "begin 5" }, Probe.events_.FindAll(e => e.StartsWith("begin")));
	}

	//---------------------------------------------------------------------------
	// 4. Media
	//---------------------------------------------------------------------------
	[Fact]
	public void Media_PlaysSoundsPlacesImagesEffectsFadesAndMovies()
	{
		MgrUI.Instance.Regist(TestImage.TEST_BLANK, "Test/blank");
		bool bgm = false, se = false, voice = false;
		Image[] images = null;
		EffectBase effect = null;
		bool fadeVisible = false, fadeDone = false, fadingOut = false;
		Probe.onBegin_ = n => {
			if (n == 1) {
				bgm = MgrBGM.Instance.IsPlaying(MgrBGM.Instance.EnumNameToInt("BGM_010"));
				se = MgrSE.Instance.IsPlaying(MgrSE.Instance.GetKey("Audio/SE/se_click"));
				voice = MgrVoice.Instance.IsPlaying(MgrVoice.Instance.EnumNameToInt("VO_BYE_A_01"));
				images = Array.FindAll(MgrUI.Instance.Canvas_.gameObject.GetComponentsInChildren<Image>(false), i => i.sprite != null);
				effect = MgrEffect.Instance.gameObject.GetComponentInChildren<EffectBase>();
				fadeVisible = MgrUI.Instance.UIFadeInstance.IsVisible;
			}
			if (n == 2) {
				fadeDone = MgrUI.Instance.UIFadeInstance.IsComplete;
			}
			if (n == 4) {
				fadingOut = !MgrUI.Instance.UIFadeInstance.IsComplete && MgrUI.Instance.UIFadeInstance.IsVisible;
			}
			if (n == 3) {
				bgm = MgrBGM.Instance.IsPlaying(MgrBGM.Instance.EnumNameToInt("BGM_010"));
				se = MgrSE.Instance.IsPlaying(MgrSE.Instance.GetKey("Audio/SE/se_click"));
				voice = MgrVoice.Instance.IsPlaying(MgrVoice.Instance.EnumNameToInt("VO_BYE_A_01"));
			}
		};
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			MgrTextScript.Instance.Play("Test/media");
			RunUntilOrFail(() => Probe.events_.Contains("begin 1"));
			Assert.True(bgm && se && voice);
			Assert.Equal(2, images.Length);
			Assert.All(images, image => Assert.StartsWith("blank", image.sprite.texture.name));
			Assert.Equal(new Vector2(10f, 20f), ((RectTransform)images[0].transform).anchoredPosition);
			Assert.Equal(new Vector2(-30f, 40f), ((RectTransform)images[1].transform).anchoredPosition);
			Assert.Equal(new Vector2(5f, 6f), ((RectTransform)MgrStage.Instance.Background2DObject.transform).anchoredPosition);
			Assert.NotNull(effect);
			Assert.Equal(new Vector3(1f, 2f, 3f), effect.transform.position);
			Assert.True(fadeVisible);
			RunUntilOrFail(Idle);
		}
		finally {
			Console.SetOut(console);
		}
		Assert.True(fadeDone);
		Assert.True(fadingOut);
		Assert.False(bgm || se || voice);
		Assert.Contains("[engine] movie Test/opening.mp4", output.ToString());
	}

	//---------------------------------------------------------------------------
	// 5. Character positions
	//---------------------------------------------------------------------------
	[Fact]
	public void CharacterPositions_AreFoundByNameInAnyCaseAndTakeNewOnesAfterStopAll()
	{
		CommandCharacterManager characters = MgrTextScript.Instance.CmdCharaMgr;
		var charas = new List<GameObject>();
		for (int i = 0; i < 16; i++) {
			charas.Add(new GameObject("Chara" + i));
			characters.SetTarget("Position" + i, charas[i]);
		}
		for (int i = 0; i < 16; i++) {
			Assert.Same(charas[i], characters.GetTarget("POSITION" + i));
		}
		Assert.True(characters.ClearTarget("position3"));
		Assert.Null(characters.GetTarget("position3"));

		MgrTextScript.Instance.StopAll();
		Assert.Null(characters.GetTarget("position1"));
		characters.SetTarget("left", charas[0]);
		Assert.Same(charas[0], characters.GetTarget("left"));
	}

	/// <summary>An image a script names by id; MgrUI gets its path registered.</summary>
	private enum TestImage
	{
		INVALID = 0,
		TEST_BLANK,
	}
}
