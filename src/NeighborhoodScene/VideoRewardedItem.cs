/*
 * Shop page for a tool paid by watching a rewarded ad. The button stays disabled with a loading
 * label until RewardedVideo reports an ad ready. A click subscribes to the ad's reward event and
 * shows the video. When the inside-job reward arrives, it records the night, removes its own page,
 * closes the shop and later lowers heat.
 */
using UnityEngine;

namespace NeighborhoodScene
{
	using System;
	using UnityEngine.UI;
	using GoogleMobileAds.Api;

	public class VideoRewardedItem : ShopItemBase
	{
		public Sprite buttonEnabled;
		public Sprite buttonDisabled;
		public Color textColorAvailable;
		public Color textColorUnavailable;

		RewardedVideo rewardedVideo;
		/// <summary>
		/// Mirrors the button state so Update restyles only when IsReady changes, not every frame.
		/// </summary>
		bool itemEnabled = false;

		public void Start()
		{
			DisableButton();
			rewardedVideo = FindObjectOfType<RewardedVideo>();
		}

        public void Update()
        {
			if(rewardedVideo.IsReady != itemEnabled) {
				if (rewardedVideo.IsReady) {
					EnableButton();
				} else {
					DisableButton();
				}
			}
        }

        public override void RefreshGUI ()
		{
			iconImage.sprite = Resources.Load<Sprite> (Item.spritePath);
            itemTitleText.text = Local.Instance.Value(Item.name);
            itemDescriptionText.text = Local.Instance.Value(Item.description);
		}

		public override void OnClick ()
		{
			Debug.Log ("Watch video" + Item);
            SoundManager.Instance.PlayFx("pop");

            // Removing before adding keeps repeated clicks from registering the handler twice and
            // granting the reward more than once.
            rewardedVideo.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
			rewardedVideo.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
			rewardedVideo.ShowVideo ();
			Hud.Instance.UpdateHud ();
		}

		void DisableButton ()
		{
			button.GetComponent<Button> ().interactable = false;
			button.GetComponent<Image> ().sprite = buttonDisabled;
			button.GetComponentInChildren<Text> ().color = textColorUnavailable;
			button.GetComponentInChildren<Text> ().text = Local.Instance.Value ("loading");
			itemEnabled = false;
			Canvas.ForceUpdateCanvases ();
		}

		void EnableButton ()
		{
			button.GetComponent<Button> ().interactable = true;
			button.GetComponent<Image> ().sprite = buttonEnabled;
			button.GetComponentInChildren<Text> ().color = textColorAvailable;
			button.GetComponentInChildren<Text> ().text = Local.Instance.Value ("watch_video").ToUpper();
			itemEnabled = true;
			Canvas.ForceUpdateCanvases ();
		}

		public void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			string type = args.Type;
			double amount = args.Amount;
			MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

            if (this.Item.denomination == "insideJob") {

                // Recording the night hides the inside job from UpdateShop for the next night.
                Persistence.GameData.lastInsideJobNight = Persistence.GameData.night;

                ShopScreen.Instance.RemoveCurrentItem();
                NeighborhoodGame.Instance.CloseShop();

                // After a delay of 5, heat drops by HEAT_REDUCED_INSIDE_JOB times MAX_HEAT, 0.2 x
                // 360 = 72.
                CoroutineManager.DelayedCall(() => {
                    NeighborhoodGame.Instance.ReduceHeat(GameRules.HEAT_REDUCED_INSIDE_JOB * GameRules.MAX_HEAT);
                }, 5);

            }
		}
        /// <summary>
        /// Unsubscribes so the ad event no longer calls into a destroyed page, as after
        /// RemoveCurrentItem.
        /// </summary>
        public void OnDestroy()
        {
            Debug.Log("Unregister HandleRewardBasedVideoRewarded");
            rewardedVideo.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        }
    }
}
