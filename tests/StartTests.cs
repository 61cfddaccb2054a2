using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Prirobex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start of the game as the player runs it: the engine stand-in starts clean on the game's
/// resources, the player's scene builders are registered, the Logo or Title scene loads, frames
/// run, taps and UI events are fed, and what the game computed is read back.
/// </summary>
public class StartTests : EngineTest
{
	public StartTests()
	{
		// Capture starts before the engine, so the Printed counts that the tests assert can
		// include output from the first frames.
		CaptureConsole();
		Restart();
	}

	//---------------------------------------------------------------------------
	// Helpers
	//---------------------------------------------------------------------------

	/// <summary>Starts the engine on the game's resources and this test's save folder, with the player's scenes.</summary>
	private void Restart()
	{
		StartEngine();
		SceneBuilders.RegisterAll();
	}

	/// <summary>Quits the application (which writes the save) and starts the engine again on the same folder.</summary>
	private void QuitAndRestart()
	{
		// The restart reuses the same save folder, so whatever the quit wrote is what the next
		// start reads.
		EngineHost.Quit();
		Restart();
	}

	private static void Load(string scene)
	{
		// The second of frames lets the scene build before the test asserts, and every later
		// timing in a test counts from after it.
		SceneManager.LoadScene(scene);
		EngineHost.RunSeconds(1f);
	}

	private static void Tap(float x, float y)
	{
		// The touch begins and ends at the same point before a single Step, so the game sees a
		// whole tap within one frame.
		Input.BeginTouch(0, new Vector2(x, y));
		Input.EndTouch(0, new Vector2(x, y));
		EngineHost.Step();
	}

	private static object Field(object target, string name)
	{
		// Only non-public instance fields are found; a name that does not match makes GetField
		// return null, and the call then throws NullReferenceException.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	//---------------------------------------------------------------------------
	// Start
	//---------------------------------------------------------------------------
	[Fact]
	public void Start_FirstRunKeepsDefaults_LogosPlayInTurn_ATapSkipsOne_TitleFollows()
	{
		Load("Logo");
		// Every manager from its prefab (the UI's references set), the tables registered, defaults kept.
		Assert.NotNull(MgrUI.Instance.EventSystem_);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Prirobex.Plugins.MgrPlugin>());
		Assert.EndsWith("bgm_010", MgrBGM.Instance.GetValue(10));
		Assert.Equal(0.5f, MgrSE.Instance.Volume);
		Assert.Equal(MgrLocalization.Language.Japanese, UserData.Instance.Language);
		Assert.Equal("メニューから飲み物を選んでください", MgrLocalization.Instance.Get("MenuHelp"));

		// The logos play in turn: only the first is in its fade state after the one-second load.
		Animator[] logos = UnityEngine.Object.FindObjectOfType<Logo>().anim;
		Assert.True(logos[0].GetCurrentAnimatorStateInfo(0).IsName("Fade_In_Out"));
		Assert.False(logos[1].GetCurrentAnimatorStateInfo(0).IsName("Fade_In_Out"));
		// One tap hides the first logo and starts the second within the same frame.
		Tap(100f, 100f);
		Assert.False(logos[0].gameObject.activeSelf);
		Assert.True(logos[1].GetCurrentAnimatorStateInfo(0).IsName("Fade_In_Out"));
		// After 0.9 s more the Logo scene is still up, and after one further second the Title has
		// loaded.
		EngineHost.RunSeconds(0.9f);
		Assert.True(Loaded("Logo"));
		EngineHost.RunSeconds(1f);
		Assert.True(Loaded("Title"));
	}

	[Fact]
	public void Start_LoadsTheSaveAndItsLanguage()
	{
		// The managers are initialized without loading a scene, so the values can be set and saved
		// directly before the restart.
		MgrApplication.Instance.InitializeOnce();
		UserData.Instance.Language = MgrLocalization.Language.English;
		UserData.Instance.Days = 3;
		MgrBGM.Instance.Volume = 0.2f;
		UserData.Instance.Save();
		QuitAndRestart();

		Load("Logo");
		Assert.Equal(MgrLocalization.Language.English, UserData.Instance.Language);
		Assert.Equal(3, UserData.Instance.Days);
		Assert.Equal(0.2f, MgrBGM.Instance.Volume);
		// The saved language also picks the localization table, so the same key now reads in
		// English.
		Assert.Equal("Choose a drink from the menu", MgrLocalization.Instance.Get("MenuHelp"));
	}

	[Fact]
	public void Language_BlankLinesAreSkipped_AValueMayHoldEquals()
	{
		string resources = Directory.CreateTempSubdirectory("language-resources").FullName;
		try {
			LinkResources(resources, "Language");
			string language = Directory.CreateDirectory(Path.Combine(resources, "Language")).FullName;
			// Worked through: the blank line adds no entry, and "Sum=1+1=2" is split at its first
			// '=' only, so the value keeps "1+1=2".
			File.WriteAllText(Path.Combine(language, "English.txt"), "MenuHelp=Choose\n\nSum=1+1=2\n");
			EngineHost.Start(resources, dataDir_);
			MgrLocalization.Instance.LoadFile(MgrLocalization.Language.English);
			Assert.Equal("Choose", MgrLocalization.Instance.Get("MenuHelp"));
			Assert.Equal("1+1=2", MgrLocalization.Instance.Get("Sum"));
		} finally {
			// The temporary resource folder is removed recursively even when an assertion fails.
			Directory.Delete(resources, true);
		}
	}

	//---------------------------------------------------------------------------
	// Title
	//---------------------------------------------------------------------------
	[Fact]
	public void Title_TapToStartFadesTheBgmPlaysSe5AndLoadsVr_LaterTapsDoNothing()
	{
		Load("Title");
		AudioController bgm = MgrBGM.Instance.FindController(10);
		Assert.True(bgm.IsPlaying);
		// Coming back to the title goes on with the BGM playing.
		Load("Title");
		// The second Load keeps the same controller, and after two one-second loads its playback
		// time is past 1.5 s.
		Assert.Same(bgm, MgrBGM.Instance.FindController(10));
		Assert.True(bgm.Source.time > 1.5f);

		Click("TapToStart");
		Assert.True(MgrSE.Instance.IsPlaying(5));
		// After the first TapToStart the title is locked: the start sound prints once and the
		// config stays closed.
		Click("TapToStart");
		Click("ShopButton");
		Click("ConfigButton");
		Assert.Equal(1, Printed("audio play se_start"));
		Assert.False(GameObject.Find("Title").GetComponent<Title>().config.gameObject.activeSelf);
		EngineHost.RunSeconds(1.5f);
		// At 1.5 s the BGM is still playing but below the manager's volume. It is still the Title
		// at 1.9 s, and by 3.9 s the BGM has stopped and VR has loaded.
		Assert.True(bgm.IsPlaying && bgm.Volume < MgrBGM.Instance.Volume);
		EngineHost.RunSeconds(0.4f);
		Assert.True(Loaded("Title"));
		EngineHost.RunSeconds(2f);
		Assert.False(MgrBGM.Instance.IsPlaying(10));
		Assert.True(Loaded("VR"));
	}

	[Fact]
	public void Title_ShopButtonFadesOutToShop_AndLocksTheRest()
	{
		Load("Title");
		Click("ShopButton");
		// With the Shop chosen first, TapToStart and Config do nothing and no start sound is
		// printed.
		Click("TapToStart");
		Click("ConfigButton");
		Assert.Equal(0, Printed("audio play se_start"));
		Assert.False(GameObject.Find("Title").GetComponent<Title>().config.gameObject.activeSelf);
		EngineHost.RunSeconds(2f);
		Assert.True(Loaded("Shop"));
	}

	//---------------------------------------------------------------------------
	// Title config
	//---------------------------------------------------------------------------
	[Fact]
	public void TitleConfig_SetsVolumesSubtitlesLanguageAndVrMode_ClosingSaves()
	{
		Load("Title");
		Click("ConfigButton");
		EngineHost.Step();
		// A slider value is divided by ten to give a volume, so 8 gives 0.8.
		Assert.True(UIHost.SetSlider(GameObject.Find("BgmSlider"), 8f));
		Assert.True(UIHost.SetSlider(GameObject.Find("SeSlider"), 3f));
		Assert.True(UIHost.SetSlider(GameObject.Find("VoiceSlider"), 7f));
		Assert.Equal(new[] { 0.8f, 0.3f, 0.7f }, new[] { MgrBGM.Instance.Volume, MgrSE.Instance.Volume, MgrVoice.Instance.Volume });
		// Each of the three slider changes prints one click sound, and the voice sample prints
		// once over all three.
		Assert.Equal(3, Printed("audio play se_click"));
		Assert.Equal(1, Printed("audio play vo_config_001"));
		Assert.True(UIHost.SetToggle(GameObject.Find("Subtitles1"), true));
		Assert.True(UIHost.SetToggle(GameObject.Find("English"), true));
		Assert.True(UIHost.SetToggle(GameObject.Find("VrMode"), true));
		Assert.Equal(1, UserData.Instance.TextWindowPosition);
		Assert.Equal("Choose a drink from the menu", MgrLocalization.Instance.Get("MenuHelp"));
		// The VrMode toggle is on, yet UserData.VrMode still reads false here; after the restart
		// the toggle itself reads on.
		Assert.False(UserData.Instance.VrMode);

		// The credit, disclaimer and help pages open and close.
		foreach (string page in new[] { "Credit", "Disclaimer", "Help" }) {
			Click(page + "Button");
			// The Help page is found under the name HelpDialog, and the other pages under their
			// own names.
			Assert.NotNull(GameObject.Find(page == "Help" ? "HelpDialog" : page));
			Click(page + "CloseButton");
			Assert.Null(GameObject.Find(page == "Help" ? "HelpDialog" : page));
		}
		Assert.NotNull(GameObject.Find("Config"));
		Click("CloseButton");
		Assert.Null(GameObject.Find("TitleConfig"));

		// A restarted game shows the saved values.
		QuitAndRestart();
		Load("Title");
		Click("ConfigButton");
		EngineHost.Step();
		// After the restart the sliders show 8, 3 and 7, the saved volumes times ten.
		Assert.Equal(new[] { 8f, 3f, 7f }, new[] { GameObject.Find("BgmSlider").GetComponent<Slider>().value, GameObject.Find("SeSlider").GetComponent<Slider>().value, GameObject.Find("VoiceSlider").GetComponent<Slider>().value });
		Assert.True(GameObject.Find("Subtitles1").GetComponent<Toggle>().isOn);
		Assert.True(GameObject.Find("English").GetComponent<Toggle>().isOn);
		Assert.True(GameObject.Find("VrMode").GetComponent<Toggle>().isOn);
	}

	//---------------------------------------------------------------------------
	// Ad banner
	//---------------------------------------------------------------------------
	[Fact]
	public void AdBanner_ShownWhileUnpurchased_HiddenWhileTheConfigIsOpen_DestroyedWithItsObject()
	{
		Load("Title");
		AdMobBanner banner = UnityEngine.Object.FindObjectOfType<AdMobBanner>();
		// The banner object is created on load, and one load and one show are printed.
		Assert.NotNull(Field(banner, "bannerView"));
		Assert.Equal(1, Printed("BannerView.LoadAd"));
		Assert.Equal(1, Printed("BannerView.Show"));
		Click("ConfigButton");
		// Opening the config hides the banner, and closing it shows the banner again, so Show is
		// counted twice.
		Assert.Equal(1, Printed("BannerView.Hide"));
		Click("CloseButton");
		Assert.Equal(2, Printed("BannerView.Show"));

		// With the purchase flag set, the next title requests no banner; the old one goes with its scene.
		UserData.Instance.LocalSaveBlock.SetFlag((int)SaveBlock.Flag.ReaScenarioUnlock);
		Load("Title");
		Assert.Equal(1, Printed("BannerView.Destroy"));
		Assert.Null(Field(UnityEngine.Object.FindObjectOfType<AdMobBanner>(), "bannerView"));
		Assert.Equal(1, Printed("BannerView.LoadAd"));
	}

	//---------------------------------------------------------------------------
	// Tap mark
	//---------------------------------------------------------------------------
	[Fact]
	public void TapMark_ShowsWhereTheTapLanded()
	{
		Load("Title");
		Image mark = (Image)Field(TapEffect.Instance, "mark_");
		Assert.False(mark.gameObject.activeSelf);
		Tap(200f, 300f);
		Assert.True(mark.gameObject.activeSelf);
		// The screen is 1920x1080, the canvas 960x640 with its centre at the origin.
		Vector2 position = ((RectTransform)mark.transform).anchoredPosition;
		// Worked numbers: x is 200/1920*960 = 100, and 100 - 480 = -380. y is 300/1080*640 ≈
		// 177.778, and 177.778 - 320 ≈ -142.222.
		Assert.Equal(-380f, position.x, 3);
		Assert.Equal(-142.222f, position.y, 3);
		// The mark hides itself within half a second.
		EngineHost.RunSeconds(0.5f);
		Assert.False(mark.gameObject.activeSelf);
	}

	//---------------------------------------------------------------------------
	// Save rules
	//---------------------------------------------------------------------------
	[Fact]
	public void SaveBlock_ShortSavedBitStringIsPaddedTo64_MissingValuesTakeDefaults()
	{
		MgrApplication.Instance.InitializeOnce();
		SaveBlock block = new SaveBlock();
		MgrBGM.Instance.Volume = 1f;
		// The bit string "05" is read so that flags 0 and 2 are set, and it is padded to 64 bits.
		// Days comes from the JSON, and Favor and Language take their defaults, 18 and 0.
		block.Setup("[{\"bitArray_\":\"05\",\"days_\":2}]", 0);
		Assert.Equal(64, block.BitFlag.Count);
		Assert.True(block.IsFlag(0) && !block.IsFlag(1) && block.IsFlag(2) && !block.IsFlag(63));
		Assert.Equal(new[] { 2, 18, 0 }, new[] { block.Days, block.Favor, block.Language });
		// The saved block holds no BGM volume, so after Setup the volume reads 0.5 although it was
		// set to 1 beforehand.
		Assert.Equal(0.5f, MgrBGM.Instance.Volume);
		// The block has no saved time, so its time reads within a minute of now.
		Assert.True((DateTime.Now - block.Time).Duration() < TimeSpan.FromMinutes(1));
	}
}
