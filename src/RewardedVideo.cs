/*
 * Manages the shared rewarded-video ad. Start initializes the SDK, subscribes to load and close
 * events on RewardBasedVideoAd.Instance, and requests a video. isReady turns true when a video
 * loads and false when one closes. The close also requests the next video at once, so callers can
 * poll IsReady before calling ShowVideo.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class RewardedVideo : MonoBehaviour {

	public static readonly string APP_ID = "YOUR_ADMOB_APP_ID";
	public static readonly string REWARDED_VIDEO_ID_REAL = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
	public static readonly string REWARDED_VIDEO_ID_TEST = "ca-app-pub-3940256099942544/5224354917";

	public static readonly string TEST_DEVICE_ID = "YOUR_TEST_DEVICE_ID";

	public RewardBasedVideoAd rewardBasedVideo;
	public bool isReady = false;

	public bool IsReady {
		get {
			return isReady;
		}
	}

	// Use this for initialization
	void Start () {
		MobileAds.Initialize (APP_ID);

		this.rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoOnClose;

		RequestRewardBasedVideo ();
	}
	
	public void RequestRewardBasedVideo() {

		string id = GameRules.SHOW_TEST_ADS ? REWARDED_VIDEO_ID_TEST : REWARDED_VIDEO_ID_REAL;

		AdRequest request = new AdRequest.Builder ()
			.AddTestDevice (TEST_DEVICE_ID)
			.Build ();

		this.rewardBasedVideo.LoadAd (request, id);
	}

	public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
		isReady = true;
	}

	public void HandleRewardBasedVideoOnClose(object sender, System.EventArgs args) {
		isReady = false;
		RequestRewardBasedVideo ();
	}
		
	public void ShowVideo() {
		// With no loaded video the call does nothing, so callers can check IsReady first.
		if (rewardBasedVideo.IsLoaded ()) {
			rewardBasedVideo.Show ();
		}
	}

}
