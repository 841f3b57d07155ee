/*
 * Keeps one interstitial ad alive across scenes. The first instance to wake initializes the ads
 * SDK and requests an ad, and later copies destroy themselves. Instance builds a new host object
 * when none exists yet. ShowAd shows only an ad that has already loaded. Every close loads the
 * next ad into the same InterstitialAd, so one stays ready for the next call.
 */
using UnityEngine;

using GoogleMobileAds.Api;

/// Unity Singleton without the inheritance

public class InterstitialBanner : MonoBehaviour
{

	private static InterstitialBanner _instance;
	private InterstitialAd interstitial;

	public static readonly string APP_ID = "YOUR_ADMOB_APP_ID";

	public static readonly string INTERSTITIAL_ID_REAL = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public static readonly string INTERSTITIAL_ID_TEST = "ca-app-pub-3940256099942544/1033173712";

	public static readonly string TEST_DEVICE_ID = "YOUR_TEST_DEVICE_ID";

	public static InterstitialBanner Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject();
				// AddComponent runs Awake at once, so by this point _instance is already set and
				// the first ad has been requested.
				_instance = obj.AddComponent<InterstitialBanner> ();
				obj.name = "InterstitialBanner (Singleton)";
			}

			return _instance;
		}
	}

	void Awake()
	{
		// check if there already is another instance of the class. If not, then assign this one
		if (_instance == null)
		{
			_instance = this;
			MobileAds.Initialize (APP_ID);
			RequestInsterstitial ();
		}
		// if there already is another, then destroy this instance. This keeps only the first instance created alive!
		else if (_instance != this)
		{
			Destroy(gameObject);
		}

		DontDestroyOnLoad (gameObject);
	}

	public void RequestInsterstitial() {

		string id = GameRules.SHOW_TEST_ADS ? INTERSTITIAL_ID_TEST : INTERSTITIAL_ID_REAL;

		interstitial = new InterstitialAd(id);

		interstitial.OnAdClosed += HandleOnAdClosed;

		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(TEST_DEVICE_ID)
			.Build();

		Debug.Log ("Load interstitial ad");
		interstitial.LoadAd (request);
	}

	public void ShowAd() {
		
		Debug.Log ("Show interstitial ad");

		// When nothing has loaded yet, the call does nothing and requests no new ad.
		if(interstitial.IsLoaded()) {
			interstitial.Show();
		}
	}

	public void HandleOnAdClosed(object sender, System.EventArgs args) {
		Debug.Log ("Load interstitial ad");

		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(TEST_DEVICE_ID)
			.Build();
		interstitial.LoadAd (request);
	}

	private void DestroyAd(){
		interstitial.Destroy ();
	}


}
