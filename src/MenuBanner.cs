/*
 * Shows a banner ad at the top of the screen while this component is enabled: Awake initializes
 * the ads SDK, Start builds and loads the BannerView, and OnDisable destroys it.
 */
using UnityEngine;

using GoogleMobileAds.Api;

/// Unity Singleton without the inheritance

public class MenuBanner : MonoBehaviour
{
	
	public static readonly string APP_ID = "YOUR_ADMOB_APP_ID";

	public static readonly string BANNER_ID_REAL = "YOUR_BANNER_AD_UNIT_ID";
	public static readonly string BANNER_ID_TEST = "ca-app-pub-3940256099942544/6300978111";

	public static readonly string TEST_DEVICE_ID = "YOUR_TEST_DEVICE_ID";

	private BannerView bannerView;

	void Awake() {
		MobileAds.Initialize (APP_ID);
	}

	void Start () {
		RequestBanner ();
	}

	private void RequestBanner() { 

		string id = GameRules.SHOW_TEST_ADS ? BANNER_ID_TEST : BANNER_ID_REAL;

		this.bannerView = new BannerView(id, AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(TEST_DEVICE_ID)
			.Build();
		this.bannerView.LoadAd(request);
	}

	void OnDisable () {
		// Start runs only once per component, so enabling it again does not bring the banner back.
		bannerView.Destroy ();
	}
}
