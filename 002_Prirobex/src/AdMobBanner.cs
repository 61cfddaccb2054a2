/*
 * Shows an AdMob banner at the bottom of the screen while its GameObject exists, unless flag 0 is
 * set in the saved user data. Awake creates and loads the banner, Start shows it, and OnDestroy
 * hides and destroys it; Show and Hide do nothing when no banner was created.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdMobBanner : MonoBehaviour {
    string Android_Banner = "YOUR_ADMOB_BANNER_UNIT_ID";

    BannerView bannerView;
    AdRequest request;

    /// <summary>
    /// Awake runs before Start, so the banner view already exists when Start calls Show.
    /// </summary>
    void Awake() {
        //セーブ
        var userData = Prirobex.SingletonMonoBehaviour<UserData>.Instance;
        //バナーなし(フラグで判断)
        if (!userData.LocalSaveBlock.IsFlag(0)) {
            this.RequestBanner();
        }
    }

    void Start() {
        this.Show();
    }

    void OnDestroy() {
        this.Hide();

        if (this.bannerView != null) {
            this.bannerView.Destroy();
        }
    }

    public void Show() {
        if (this.bannerView != null) {
            this.bannerView.Show();
        }
    }

    public void Hide() {
        if (this.bannerView != null) {
            this.bannerView.Hide();
        }
    }

    void RequestBanner() {
        string adUnitId = this.Android_Banner;
        // Banner(320x50)
        this.bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        //リクエスト生成
        this.request = new AdRequest.Builder()
                               .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
                               .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
                               .Build();

        //広告読み込み
        this.bannerView.LoadAd(this.request);
    }
}
