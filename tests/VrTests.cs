using System;
using System.Reflection;
using Prirobex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The VR scene as the player runs it: the engine stand-in starts clean on the game's resources,
/// the player's scene builders are registered, the VR scene loads, frames run, clicks and head
/// turns are fed, and the script state, the save and the scene's objects are read back.
/// </summary>
public class VrTests : EngineTest
{
	public VrTests()
	{
		CaptureConsole();
		Restart();
	}

	//---------------------------------------------------------------------------
	// Helpers
	//---------------------------------------------------------------------------

	/// <summary>Starts the engine on the game's resources and this test's save folder, with the player's scenes, the head looking ahead.</summary>
	private void Restart()
	{
		StartEngine();
		SceneBuilders.RegisterAll();
		GvrViewer.Instance.SetHeadRotation(0f, 0f);
	}

	/// <summary>Loads the VR scene and runs through the goggles countdown and the loading until the day's script plays.</summary>
	private static void EnterVr()
	{
		SceneManager.LoadScene("VR");
		Assert.True(RunUntil(() => DayScript() != null, 10f));
	}

	private static VrScene Scene()
	{
		return UnityEngine.Object.FindObjectOfType<VrScene>();
	}

	/// <summary>The day script that the scene plays (null before the loading ends).</summary>
	private static ScriptContext DayScript()
	{
		VrScene scene = Scene();
		WeakReference script = scene == null ? null : (WeakReference)typeof(VrScene).GetField("script", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene);
		return script == null ? null : script.Target as ScriptContext;
	}

	private static string Message()
	{
		return GameObject.Find("Message").GetComponent<Text>().text;
	}

	private static bool VoicePlaying(string id)
	{
		return MgrVoice.Instance.IsPlaying(MgrVoice.Instance.EnumNameToInt(id));
	}

	/// <summary>Tips the head down and back up over frames, as the player's head lines do.</summary>
	private static void Nod()
	{
		foreach (float pitch in new[] { 10f, 20f, 25f, 15f, 5f, 0f }) {
			GvrViewer.Instance.SetHeadRotation(0f, pitch);
			EngineHost.Step();
		}
	}

	/// <summary>Turns the head to one side and back over frames.</summary>
	private static void Shake()
	{
		foreach (float yaw in new[] { 10f, 20f, 25f, 15f, 5f, 0f }) {
			GvrViewer.Instance.SetHeadRotation(yaw, 0f);
			EngineHost.Step();
		}
	}

	/// <summary>Plays the day as a quick viewer would: a hot coffee, the talk started at once, each choice left to time out; until the day's end shows.</summary>
	private static void PlayDayToEnd(Func<bool> end)
	{
		Assert.True(RunUntil(() => {
			if (CommandDrinkOrder.orderWait && GameObject.Find("HotCoffeeButton") != null) {
				Click("HotCoffeeButton");
			}
			if (CommandCommuWait.commuWait) {
				Click("CommuStart");
			}
			return end();
		}, 120f));
	}

	//---------------------------------------------------------------------------
	// 1. Entering VR
	//---------------------------------------------------------------------------
	[Fact]
	public void EnteringVr_CountsDownThenConfigLoadingAndTheDayInTheSavedLanguage_LogsTheDayOnce()
	{
		MgrApplication.Instance.InitializeOnce();
		UserData.Instance.Language = MgrLocalization.Language.English;
		UserData.Instance.Save();
		EngineHost.Quit();
		Restart();

		SceneManager.LoadScene("VR");
		EngineHost.Step();
		GameObject goggles = GameObject.Find("GogglesSetting");
		Text count = GameObject.Find("GogglesCount").GetComponent<Text>();
		Assert.Equal("5", count.text);
		EngineHost.RunSeconds(1f);
		Assert.Equal("4", count.text);
		Assert.Empty(ScriptConfig.Instance.msgDic);
		Assert.True(RunUntil(() => !goggles.activeSelf, 4.5f));
		// The config script registers its messages and positions, then the day loads for 3 s.
		Assert.True(Scene().loadingObject.activeSelf);
		EngineHost.RunSeconds(2.9f);
		Assert.Null(DayScript());
		Assert.True(RunUntil(() => DayScript() != null, 0.3f));
		Assert.True(ScriptConfig.Instance.msgDic.ContainsKey("look_02"));
		Assert.True(ScriptConfig.Instance.coordDic.ContainsKey("table_center"));
		Assert.EndsWith("rea_day_1_en", DayScript().Path);
		Assert.Equal(1, Printed("LogEvent day_1"));
		Assert.True(UserData.Instance.LocalSaveBlock.IsFlag(31));
		Assert.True(RunUntil(() => !Scene().loadingObject.activeSelf, 1f));

		// The flag is in the save: entering again logs nothing more.
		EngineHost.Quit();
		Restart();
		EnterVr();
		Assert.EndsWith("rea_day_1_en", DayScript().Path);
		Assert.Equal(1, Printed("LogEvent day_1"));
	}

	//---------------------------------------------------------------------------
	// 2. A day
	//---------------------------------------------------------------------------
	[Fact]
	public void Day_DrinkOrderWaitsForAClick_TalkWaitHintsThenStarts_ANodAnswersYes()
	{
		EnterVr();
		// The order waits for a drink, then plays its branch.
		Assert.True(RunUntil(() => CommandDrinkOrder.orderWait, 10f));
		Assert.Equal("ご注文はお決まりですか？", Message());
		EngineHost.RunSeconds(5f);
		Assert.True(CommandDrinkOrder.orderWait);
		Assert.Equal(-1, Scene().drinkNumber);
		Click("IceCoffeeButton");
		Assert.Equal(1, Scene().drinkNumber);
		Assert.True(RunUntil(() => VoicePlaying("VO_ORDER_C_01"), 1f));
		Assert.Equal("アイスコーヒーですね。", Message());

		// The talk waits; after 30 s a voiced hint, 30 s later the help text; the start control ends the wait.
		Assert.True(RunUntil(() => CommandCommuWait.commuWait, 10f));
		EngineHost.RunSeconds(29.5f);
		Assert.False(VoicePlaying("VO_HELP_02"));
		Assert.True(RunUntil(() => VoicePlaying("VO_HELP_02"), 1f));
		Assert.Equal(ScriptConfig.Instance.msgDic["hellp_02"].msg, Message());
		Assert.Equal(string.Empty, ScriptConfig.Instance.helpText.text);
		Assert.True(RunUntil(() => ScriptConfig.Instance.helpText.text != string.Empty, 31f));
		Assert.Equal(MgrLocalization.Instance.Get("DrinkHelp"), ScriptConfig.Instance.helpText.text);
		Click("CommuStart");
		EngineHost.Step();
		Assert.False(CommandCommuWait.commuWait);
		Assert.Equal(string.Empty, ScriptConfig.Instance.helpText.text);

		// The choice: a nod answers yes, adds its favor and plays its branch.
		Assert.True(RunUntil(() => CommandChoice.replyWait, 10f));
		Assert.True(Scene().waitingReply.gameObject.activeSelf);
		int favor = UserData.Instance.FavorValue;
		Nod();
		Assert.False(CommandChoice.replyWait);
		Assert.Equal(0, Scene().replyType);
		Assert.True(RunUntil(() => Message() == "よかった！私も大好きなんだ。", 1f));
		Assert.Equal(favor + 2, UserData.Instance.FavorValue);
	}

	//---------------------------------------------------------------------------
	// 3. Look-away
	//---------------------------------------------------------------------------
	[Fact]
	public void LookAway_HeadTurnedAwayFor5sDuringTheTalk_PlaysALookReactionAndCostsOneFavor()
	{
		EnterVr();
		Assert.True(RunUntil(() => CommandDrinkOrder.orderWait, 10f));
		Click("HotCoffeeButton");
		Assert.True(RunUntil(() => CommandCommuWait.commuWait, 10f));
		Click("CommuStart");
		EngineHost.Step();
		int favor = UserData.Instance.FavorValue;
		Assert.Equal(ScriptConfig.LookAwayState.Enable, ScriptConfig.Instance.lookAway);

		// Turned away 90°, the choice times out (through, no favor) and the next voice gives way to the reaction.
		GvrViewer.Instance.SetHeadRotation(90f, 0f);
		EngineHost.RunSeconds(4.5f);
		Assert.Equal(ScriptConfig.LookAwayState.Enable, ScriptConfig.Instance.lookAway);
		Assert.True(RunUntil(() => ScriptConfig.Instance.lookAway == ScriptConfig.LookAwayState.Wait, 5f));
		Assert.Equal(2, Scene().replyType);
		Assert.True(VoicePlaying("VO_LOOK_01") || VoicePlaying("VO_LOOK_02"));
		Assert.Contains(Message(), new[] { ScriptConfig.Instance.msgDic["look_01"].msg, ScriptConfig.Instance.msgDic["look_02"].msg });
		Assert.Equal(favor - 1, UserData.Instance.FavorValue);
	}

	//---------------------------------------------------------------------------
	// 4. A day's end without the purchase
	//---------------------------------------------------------------------------
	[Fact]
	public void DayEnd_WithoutPurchase_ShowsTheFreePlayEndAndTheTitle_NextEntryStartsAtDay1()
	{
		EnterVr();
		PlayDayToEnd(() => Scene().freePlayObject.activeSelf);
		Assert.False(Scene().retryObject.gameObject.activeSelf);
		Assert.True(RunUntil(() => Loaded("Title"), 7f));

		EnterVr();
		Assert.Equal(0, UserData.Instance.Days);
		Assert.EndsWith("rea_day_1", DayScript().Path);
	}

	//---------------------------------------------------------------------------
	// 5. A day's end with the purchase
	//---------------------------------------------------------------------------
	[Fact]
	public void DayEnd_WithPurchase_AsksToRetry_ANodPlaysTheNextDay_AShakeEndsToTheTitle()
	{
		// A save of an earlier run that holds the purchase flag.
		MgrApplication.Instance.InitializeOnce();
		UserData.Instance.LocalSaveBlock.SetFlag((int)UserData.SaveKey.Rea);
		UserData.Instance.Save();
		EngineHost.Quit();
		Restart();

		EnterVr();
		PlayDayToEnd(() => Scene().retryWait);
		Assert.True(Scene().retryObject.gameObject.activeSelf);
		Assert.False(Scene().freePlayObject.activeSelf);
		Assert.Equal(1, UserData.Instance.Days);
		Nod();
		Assert.False(Scene().retryWait);
		Assert.True(RunUntil(() => DayScript() != null && DayScript().Path.EndsWith("rea_day_2"), 6f));

		PlayDayToEnd(() => Scene().retryWait);
		Assert.Equal(2, UserData.Instance.Days);
		Shake();
		Assert.False(Scene().retryWait);
		Assert.True(RunUntil(() => Scene().playEndObject.activeSelf, 3f));
		Assert.True(RunUntil(() => Loaded("Title"), 7f));
	}
}
