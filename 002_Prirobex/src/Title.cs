/*
 * Runs the title scene. It fades in on initialize, keeps BGM 10 playing, and routes taps. Starting
 * fades the BGM out over two seconds, plays the start sound, and after two seconds moves to the VR
 * scene; the shop button moves to the shop scene. isSceneChange blocks further taps once either
 * change begins.
 */
using UnityEngine; using UnityEngine.UI; using System; using Prirobex;

public class Title : SceneBase
{
	public TitleConfig config;
	public Text versionText;
	public AdMobBanner admob;

	bool isSceneChange;

	public override void OnInitialize()
	{
		MgrTransition.Instance.InnerTransition(MgrTransition.Type.FadeBlack, null);
		isSceneChange = false;

		MgrUI.Instance.EventSystem_.gameObject.SetActive(true);
	}

	// Use this for initialization
	void Start ()
	{
		// Bgmが再生されていなかったら再生する
		if(!MgrBGM.Instance.IsPlaying(10))
		{
			MgrBGM.Instance.Play(10);
		}
	}
	
	public void TapToStart()
	{
		if(!isSceneChange)
		{
			var controller = MgrBGM.Instance.FindController(10);
			controller.Stop(2.0f);
			MgrSE.Instance.Play((int)SETable.ID.SE_START);
			// Invoked by method name, so renaming ToVRScene would silently stop the scene change.
			Invoke("ToVRScene", 2.0f);
			isSceneChange = true;
		}
	}

	public void TapConfig()
	{
		if(isSceneChange)
		{
			return;
		}
		config.gameObject.SetActive(true);
	}

	public void TapShop()
	{
		if(isSceneChange)
		{
			return;
		}
		isSceneChange = true;
		MgrTransition.Instance.OuterTransition(MgrTransition.Type.FadeBlack, () => 
		{ 
			MgrScene.Instance.SetNext(SceneTable.ID.SHOP);
		});
	}

	void ToVRScene()
	{
		MgrTransition.Instance.OuterTransition(MgrTransition.Type.FadeBlack, () => 
		{ 
			MgrScene.Instance.SetNext(SceneTable.ID.VR);
			// The event system is switched off once the VR scene is set as next.
			MgrUI.Instance.EventSystem_.gameObject.SetActive(false);
		});
	}

	public void SetBannerActive(bool value)
	{
		if(value)
		{
			admob.Show();
		}
		else
		{
			admob.Hide();
		}
	}
}
