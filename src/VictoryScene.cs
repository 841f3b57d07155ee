using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the victory ending. It fades out the white transition screen, then shows the localized
/// victory title and text. Next it builds a stats block one line at a time with a ding for each:
/// nights, heists, items stolen, total profit and reputation. Finally it shows the button.
/// </summary>
public class VictoryScene : EndingScene {

    public override IEnumerator AnimationCoroutine() {

        float alpha = 1;

        // Each frame lowers alpha by deltaTime / TRANSITION_TIME. Clamp01 makes it land exactly on
        // 0 so the loop ends.
        while (alpha != 0) {
            alpha -= Time.deltaTime / TRANSITION_TIME;
            alpha = Mathf.Clamp01(alpha);
            this.transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            yield return 0;
        }

        this.title.GetComponent<Text>().text = Local.Instance.Value("victory_title");
        this.title.SetActive(true);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        yield return new WaitForSeconds(1f);
        this.text.GetComponent<Text>().text = Local.Instance.Value("victory_text");
        this.text.SetActive(true);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        yield return new WaitForSeconds(1.5f);
        // Each stat uses Unity rich-text tags: the label in colorText, then ": ", then the value
        // in colorTextHighlight, e.g. <color=A>Nights</color>: <color=B>7</color>.
        string statsText = "<color=" + colorText + ">" + Local.Instance.Value("game_over_nights") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.night + "</color>";
        this.stats.GetComponent<Text>().text = statsText;
        this.stats.SetActive(true);
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);
        // Each later stat is appended after a newline, and the whole string is assigned again, so
        // earlier lines stay visible.
        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_heists") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.totalHeists + "</color>";
        this.stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);
        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_items_stolen") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.totalItemsStolen + "</color>";
        this.stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);
        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_total_profit") + "</color>";
        // Money and reputation use "n0" group separators; the counts above are shown unformatted.
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.totalMoneyEarned.ToString("n0") + "</color>";
        this.stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);
        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_reputation") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.reputation.ToString("n0") + "</color>";
        this.stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(1f);
        // The button appears only after every stat line has been revealed.
        this.button.SetActive(true);
    }
}
