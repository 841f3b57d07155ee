/*
 * Score is a serializable record of one finished game: reputation, money, nights and whether it
 * was a victory. ScoreScript writes one such record into a leaderboard row's text fields and
 * toggles its ruby and selection box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Score {

    public int reputation;
    public int money;
    public int night;
    public bool victory;

    public Score(int reputation, int money, int night, bool victory) {
        this.reputation = reputation;
        this.money = money;
        this.night = night;
        this.victory = victory;
    }
}

public class ScoreScript : MonoBehaviour {

    public Text positionText;
    public Text reputationText;
    public Text moneyText;
    public Text nightsText;
    public GameObject ruby;
    public GameObject selectionBox;

    public void SetScore(int position, Score score, bool selected) {

        // Positions are 0-based, so 0 is shown as "1". The first child Text gets the same string.
        positionText.text = (position + 1).ToString();
        positionText.transform.GetChild(0).GetComponent<Text>().text = positionText.text;
        // The "n0" format adds the current culture's group separators with no decimals, e.g. 12345
        // becomes "12,345" in English.
        reputationText.text = score.reputation.ToString("n0");
        moneyText.text = score.money.ToString("n0");
        // The plural key is used only above one night, so 0 and 1 both read as singular.
        nightsText.text = score.night + " " + (score.night > 1 ? Local.Instance.Value("nights") : Local.Instance.Value("night"));
        ruby.SetActive(score.victory);
        selectionBox.SetActive(selected);
    }
}
