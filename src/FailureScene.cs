/*
 * Plays the failure ending: it fades the white overlay away, shows the title and message, then
 * builds the stats panel one line at a time with a sound per line, and shows the button set up by
 * EndingScene only at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FailureScene : EndingScene {

	public override IEnumerator AnimationCoroutine() {
		float alpha = 1f;

		// Clamp01 lets alpha land on exactly zero, so the exact comparison ends the loop; with
		// TRANSITION_TIME at 1.5 seconds and 60 frames per second, each frame removes about 0.011,
		// roughly 90 frames in all.
		while (alpha != 0) {

			alpha -= Time.deltaTime / TRANSITION_TIME;
			alpha = Mathf.Clamp01(alpha);

			transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, alpha);

			yield return 0;
		}

		title.GetComponent<Text>().text = Local.Instance.Value("failure_title");
		title.SetActive(true);
		SoundManager.Instance.PlayFx("pop", 0.75f);
		yield return new WaitForSeconds(1f);

		text.GetComponent<Text>().text = Local.Instance.Value("failure_text");
		text.SetActive(true);
		SoundManager.Instance.PlayFx("pop", 0.75f);
		yield return new WaitForSeconds(1.5f);

		// Each line pairs a localized label in colorText with its value in colorTextHighlight
		// using rich-text color tags, and statsText keeps growing so each reassignment still shows
		// the earlier lines.
		string statsText = "<color=" + colorText + ">" + Local.Instance.Value("game_over_nights") + "</color>";
		statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.night + "</color>";
		stats.GetComponent<Text>().text = statsText;
		stats.SetActive(true);
		SoundManager.Instance.PlayFx("ding", 0.75f);
		yield return new WaitForSeconds(0.75f);

		statsText += "\n<color=" +  colorText + ">" + Local.Instance.Value("game_over_heists") + "</color>";
		statsText += ": <color=" +  colorTextHighlight + ">" + Persistence.GameData.totalHeists + "</color>";
		stats.GetComponent<Text>().text = statsText;
		SoundManager.Instance.PlayFx("ding", 0.75f);
		yield return new WaitForSeconds(0.75f);

		statsText += "\n<color=" +  colorText + ">" + Local.Instance.Value("game_over_items_stolen") + "</color>";
		statsText += ": <color=" +  colorTextHighlight + ">" + Persistence.GameData.totalItemsStolen + "</color>";
		stats.GetComponent<Text>().text = statsText;
		SoundManager.Instance.PlayFx("ding", 0.75f);
		yield return new WaitForSeconds(0.75f);

		statsText += "\n<color=" +  colorText + ">" + Local.Instance.Value("game_over_total_profit") + "</color>";
		// The n0 format adds group separators and no decimals under the current culture, for
		// example 12345 as 12,345 where commas group digits.
		statsText += ": <color=" +  colorTextHighlight + ">" + Persistence.GameData.totalMoneyEarned.ToString("n0") + "</color>";
		stats.GetComponent<Text>().text = statsText;
		SoundManager.Instance.PlayFx("ding", 0.75f);
		yield return new WaitForSeconds(0.75f);

		statsText += "\n<color=" +  colorText + ">" + Local.Instance.Value("game_over_reputation") + "</color>";
		statsText += ": <color=" +  colorTextHighlight + ">" + Persistence.GameData.reputation.ToString("n0") + "</color>";
		stats.GetComponent<Text>().text = statsText;
		SoundManager.Instance.PlayFx("ding", 0.75f);
		yield return new WaitForSeconds(1f);

		button.SetActive(true);

	}
}
