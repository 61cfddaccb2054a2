using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes as the engine's scene files would hold them: each builder makes only the
/// objects, components, field references and event wiring that the scene's own classes use.
/// The engine wakes the objects (Awake, OnEnable) once the builder has returned.
/// </summary>
public static class SceneBuilders
{
	/// <summary>Registers the builder of each of the game's scenes.</summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("Logo", BuildLogo);
		EngineHost.RegisterScene("Title", BuildTitle);
		EngineHost.RegisterScene("Shop", ShopSceneBuilder.Build);
		EngineHost.RegisterScene("VR", VrSceneBuilder.Build);
	}

	//====================================================
	// Scenes
	//====================================================

	/// <summary>The first scene: the logos, each an Animator that plays "Fade_In_Out".</summary>
	public static void BuildLogo()
	{
		GameObject root = new GameObject("Logo");
		Logo logo = root.AddComponent<Logo>();
		logo.anim = new Animator[] {
			CreateObject("Logo1", root).AddComponent<Animator>(),
			CreateObject("Logo2", root).AddComponent<Animator>(),
		};
	}

	/// <summary>The title: tap to start, the shop and config buttons, the version, the ad banner and the config screen (inactive until opened).</summary>
	public static void BuildTitle()
	{
		GameObject root = new GameObject("Title");
		Title title = root.AddComponent<Title>();
		title.versionText = CreateText("Version", root);
		title.admob = CreateObject("AdMobBanner", root).AddComponent<AdMobBanner>();
		CreateButton("TapToStart", root).onClick.AddListener(title.TapToStart);
		CreateButton("ShopButton", root).onClick.AddListener(title.TapShop);
		Button configButton = CreateButton("ConfigButton", root);
		configButton.onClick.AddListener(title.TapConfig);
		configButton.onClick.AddListener(() => title.SetBannerActive(false));

		GameObject configRoot = CreateObject("TitleConfig", root);
		TitleConfig config = configRoot.AddComponent<TitleConfig>();
		title.config = config;
		BuildTitleConfig(config, title);
		configRoot.SetActive(false);
	}

	//====================================================
	// Title config
	//====================================================

	/// <summary>The config screen: the config page (VR mode, subtitle position, language, the three volumes), the credit and disclaimer pages and the help dialog; closing it shows the title's banner again.</summary>
	static void BuildTitleConfig(TitleConfig config, Title title)
	{
		GameObject root = config.gameObject;
		config.Config = CreateObject("Config", root);
		config.Credit = CreateObject("Credit", root);
		config.Disclaimer = CreateObject("Disclaimer", root);
		config.helpDialog = CreateObject("HelpDialog", root);

		config.VrMode = CreateToggle("VrMode", config.Config, config, null);
		config.VrMode.onValueChanged.AddListener(isOn => config.VRModeChange(config.VrMode));

		ToggleGroup subtitles = CreateObject("Subtitles", config.Config).AddComponent<ToggleGroup>();
		config.jimaku = new Toggle[2];
		for (int i = 0; i < config.jimaku.Length; i++) {
			int value = i;
			config.jimaku[i] = CreateToggle("Subtitles" + i, subtitles.gameObject, config, subtitles);
			config.jimaku[i].onValueChanged.AddListener(isOn => config.SubtitlesChange(value));
		}

		ToggleGroup languages = CreateObject("Language", config.Config).AddComponent<ToggleGroup>();
		config.lang = new Toggle[2];
		for (int i = 0; i < config.lang.Length; i++) {
			int value = i;
			config.lang[i] = CreateToggle(((MgrLocalization.Language)i).ToString(), languages.gameObject, config, languages);
			config.lang[i].onValueChanged.AddListener(isOn => config.LanguageChange(value));
		}

		config.BgmSlider = CreateSlider("BgmSlider", config.Config);
		config.BgmSlider.onValueChanged.AddListener(value => config.BGMVolum(config.BgmSlider));
		config.SeSlider = CreateSlider("SeSlider", config.Config);
		config.SeSlider.onValueChanged.AddListener(value => config.SEVolum(config.SeSlider));
		config.VoiceSlider = CreateSlider("VoiceSlider", config.Config);
		config.VoiceSlider.onValueChanged.AddListener(value => config.VoiceVolum(config.VoiceSlider));
		config.VoiceSlider.gameObject.AddComponent<VoiceVolumCheck>();
		config.BgmText = CreateText("BgmText", config.Config);
		config.SeText = CreateText("SeText", config.Config);
		config.VoiceText = CreateText("VoiceText", config.Config);

		CreateButton("CreditButton", config.Config).onClick.AddListener(config.CreditOpen);
		CreateButton("DisclaimerButton", config.Config).onClick.AddListener(config.DisclaimerOpen);
		CreateButton("HelpButton", config.Config).onClick.AddListener(() => config.HelpButton(true));
		Button closeButton = CreateButton("CloseButton", config.Config);
		closeButton.onClick.AddListener(config.ConfigClose);
		closeButton.onClick.AddListener(() => title.SetBannerActive(true));

		CreateButton("CreditCloseButton", config.Credit).onClick.AddListener(config.CreditClose);
		CreateButton("DisclaimerCloseButton", config.Disclaimer).onClick.AddListener(config.DisclaimerClose);
		CreateButton("HelpCloseButton", config.helpDialog).onClick.AddListener(() => config.HelpButton(false));

		config.Credit.SetActive(false);
		config.Disclaimer.SetActive(false);
		config.helpDialog.SetActive(false);
	}

	//====================================================
	// Parts
	//====================================================

	internal static GameObject CreateObject(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	internal static Text CreateText(string name, GameObject parent)
	{
		return CreateObject(name, parent).AddComponent<Text>();
	}

	internal static Button CreateButton(string name, GameObject parent)
	{
		return CreateObject(name, parent).AddComponent<Button>();
	}

	/// <summary>A toggle in the group (or none) that plays the config's toggle sound when switched on.</summary>
	static Toggle CreateToggle(string name, GameObject parent, TitleConfig config, ToggleGroup group)
	{
		Toggle toggle = CreateObject(name, parent).AddComponent<Toggle>();
		toggle.group = group;
		toggle.onValueChanged.AddListener(isOn => config.ToggleSE(toggle));
		return toggle;
	}

	/// <summary>A volume slider from 0 to 10.</summary>
	static Slider CreateSlider(string name, GameObject parent)
	{
		Slider slider = CreateObject(name, parent).AddComponent<Slider>();
		slider.minValue = 0f;
		slider.maxValue = 10f;
		return slider;
	}
}
