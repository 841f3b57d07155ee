/*
 * Fills the credits screen's labels from fixed game settings and localized strings, then lets the
 * player open external links or return to the menu, each button playing the click sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {

	public Text twitterUrl;
	public Text websiteUrl;
	public Text authorText;
	public Text thanksText;
	public Text googlePlayText;
	public Text buttonText;
	public Text versionText;
		
	void Start () {
		twitterUrl.text = GameRules.TWITTER_LABEL;
		websiteUrl.text = GameRules.WEBSITE_LABEL;

		authorText.text = Local.Instance.Value("author_credits");
		thanksText.text = Local.Instance.Value("thanks_credits");
		googlePlayText.text = Local.Instance.Value("comment_and_rate");
		buttonText.text = Local.Instance.Value("go_to_menu");

		versionText.text = GameRules.VERSION;
		// Suffixes stack in this order, so with ads disabled and god mode on the label reads the
		// version followed by " No ads Cheats on".
		if (!GameRules.ENABLE_ADS) { 
			versionText.text += " No ads";
		}
		if (GameRules.SHOW_TEST_ADS) {
			versionText.text += " Test ads";
		}
		if (GameRules.GOD_MODE) { 
			versionText.text += " Cheats on";
		}
	}

	public void Update() {
		// Escape, which Unity also reports for the Android back button, takes the same path as the
		// on-screen back button.
		if (Input.GetKeyDown (KeyCode.Escape)) { 
			OnClickBack ();
		}
	}

	public void OnClickTwitter() {
		SoundManager.Instance.PlayFx("click");
		Application.OpenURL(GameRules.TWITTER_URL);
	}

	public void OnClickWebSite() {
		SoundManager.Instance.PlayFx("click");
		Application.OpenURL(GameRules.WEBSITE_URL);
	}

	public void OnClickGooglePlay() {
		SoundManager.Instance.PlayFx("click");
		Application.OpenURL(GameRules.GOOGLE_PLAY_URL);
	}

	public void OnClickBack() {
		SoundManager.Instance.PlayFx("click");
		SceneManager.LoadScene("Menu");
	}
}
