/*
 * Drives the settings panel. Start copies the manager volumes, scaled from 0–1 to 0–10, and the
 * UserData options into the sliders, toggles and labels; the UI callbacks write changes back.
 * Closing the panel saves through UserData.ConfigSave. The credit and disclaimer panels each swap
 * places with the main config panel. The VR toggle is inverted: on means VR mode off.
 */
using UnityEngine; using UnityEngine.UI; using Prirobex;

public class TitleConfig : MonoBehaviour
{
	public GameObject Config;
	public GameObject Credit;
	public GameObject Disclaimer;

	public Toggle VrMode;
	public Toggle[] jimaku;
	public Toggle[] lang;

	public Slider BgmSlider;
	public Slider SeSlider;
	public Slider VoiceSlider;

	public Text BgmText;
	public Text SeText;
	public Text VoiceText;

	public GameObject helpDialog;

	/// <summary>
	/// Setting isOn in Start fires the toggle callbacks before this becomes true, so ToggleSE stays
	/// silent during setup.
	/// </summary>
	bool initialize = false;

	// Use this for initialization
	void Start ()
	{
		BgmSlider.value = MgrBGM.Instance.Volume * 10.0f;
		SeSlider.value = MgrSE.Instance.Volume * 10.0f;;
		VoiceSlider.value = MgrVoice.Instance.Volume * 10.0f;;

		BgmText.text = (MgrBGM.Instance.Volume * 10.0f).ToString();
		SeText.text = (MgrSE.Instance.Volume * 10.0f).ToString();
		VoiceText.text = (MgrVoice.Instance.Volume * 10.0f).ToString();

		VrMode.isOn = !UserData.Instance.VrMode;

		// TextWindowPosition and Language are used as indexes, so they must stay within the jimaku
		// and lang arrays.
		jimaku[UserData.Instance.TextWindowPosition].isOn = true;

		lang[(int)UserData.Instance.Language].isOn = true;

		initialize = true;
	}

	// Update is called once per frame
	void Update ()
	{
		if(!initialize)
		{
			initialize = true;
		}
	}

	public void ConfigClose()
	{
		gameObject.SetActive(false);

		UserData.Instance.ConfigSave();
	}

	public void CreditOpen()
	{
		Config.SetActive(false);
		Credit.SetActive(true);
	}

	public void CreditClose()
	{
		Credit.SetActive(false);
		Config.SetActive(true);
	}

	public void DisclaimerOpen()
	{
		Config.SetActive(false);
		Disclaimer.SetActive(true);
	}

	public void DisclaimerClose()
	{
		Disclaimer.SetActive(false);
		Config.SetActive(true);
	}


	public void SubtitlesChange(int value)
	{
		Debug.Log("Sub" + value);

		UserData.Instance.TextWindowPosition = value;
	}

	public void LanguageChange(int value)
	{
		// The localization file is reloaded only when the language actually changes.
		if((int)UserData.Instance.Language != value)
		{
			Debug.Log("Lang" + value);
			MgrLocalization.Instance.LoadFile((MgrLocalization.Language)value);
			UserData.Instance.Language = (MgrLocalization.Language)value;
		}
	}


	public void VRModeChange(Toggle value)
	{
		Debug.Log("VR" + !value.isOn);
		UserData.Instance.VrMode = !value.isOn;
	}

	public void ToggleSE(Toggle value)
	{
		if(!initialize)
		{
			return;
		}


		if(value.isOn)
		{
			Debug.Log("ToggleSE" + value.isOn);

			{
				MgrSE.Instance.Play((int)SETable.ID.SE_ENTER);
			}
		}
	}

	public void BGMVolum(Slider value)
	{
		// Start puts Volume × 10 into the slider, so the resulting callback sees equal values and
		// plays no click; for example 0.5 gives 5, and 5 equals 5.
		if(MgrBGM.Instance.Volume * 10.0f != value.value)
		{
			// For example, a slider value of 7 sets the volume to 0.7.
			MgrBGM.Instance.Volume = value.value / 10.0f;
			MgrSE.Instance.Play((int)SETable.ID.SE_CLICK);
		}

		BgmText.text = value.value.ToString();
	}

	public void SEVolum(Slider value)
	{
		if(MgrSE.Instance.Volume * 10.0f != value.value)
		{
			MgrSE.Instance.Volume = value.value / 10.0f;
			MgrSE.Instance.Play((int)SETable.ID.SE_CLICK);
		}

		SeText.text = value.value.ToString();

	}

	public void VoiceVolum(Slider value)
	{
		if(MgrVoice.Instance.Volume * 10.0f != value.value)
		{
			MgrVoice.Instance.Volume = value.value / 10.0f;
			MgrSE.Instance.Play((int)SETable.ID.SE_CLICK);
		}

		VoiceText.text = value.value.ToString();
	}

	public void HelpButton(bool value)
	{
		helpDialog.SetActive(value);
	}
}
