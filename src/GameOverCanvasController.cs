/*
 * Runs the game over panel: Start hides everything behind an opaque white overlay, saves the score
 * and labels the button by whether a new record was set. A coroutine then fades the overlay,
 * reveals the title, the message and five stat lines, may show an interstitial ad, and finally
 * shows the button. The continue button hands navigation to the GameOverScene in the scene, which
 * loads the top scores or menu scene depending on the saved result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameOverCanvasController : MonoBehaviour {

    public GameObject transitionScreen;
    public GameObject title;
    public GameObject text;
    public GameObject stats;
    public GameObject button;

    protected float TRANSITION_TIME = 1.5f;
    protected readonly string colorText = "#c2855b";
    protected readonly string colorTextHighlight = "#E7A553";

    /// <summary>
    /// Set from SaveScore in Start and read by OnClickContinue to choose the destination scene.
    /// </summary>
    private bool newRecord;

    // Use this for initialization
    void Start()
    {

        transitionScreen.SetActive(true);
        transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, 1);

        title.SetActive(false);
        text.SetActive(false);
        stats.SetActive(false);

        button.SetActive(false);

        if (Local.Instance)
        {
        }

        newRecord = Persistence.SaveScore();
        if (newRecord)
        {
            button.transform.GetChild(0).GetComponent<Text>().text = Local.Instance.Value("new_hi_score");
        }
        else
        {
            button.transform.GetChild(0).GetComponent<Text>().text = Local.Instance.Value("go_to_menu");
        }

        StartCoroutine(AnimationCoroutine());
    }

    
    public IEnumerator AnimationCoroutine()
    {
        float alpha = 1f;

        // Clamp01 stops alpha at exactly zero, which is what lets this exact comparison end the
        // loop; because the step scales with deltaTime, the fade lasts TRANSITION_TIME (1.5
        // seconds) at any frame rate.
        while (alpha != 0)
        {

            alpha -= Time.deltaTime / TRANSITION_TIME;
            alpha = Mathf.Clamp01(alpha);

            transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, alpha);

            yield return 0;
        }

        title.GetComponent<Text>().text = Local.Instance.Value("game_over_title");
        title.SetActive(true);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        yield return new WaitForSeconds(1f);

        text.GetComponent<Text>().text = Local.Instance.Value("game_over_text");
        text.SetActive(true);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        yield return new WaitForSeconds(1.5f);

        // Stats are appended to statsText line by line with rich-text color tags, each label in
        // colorText and each value in colorTextHighlight, and the whole string is reassigned so
        // earlier lines stay shown.
        string statsText = "<color=" + colorText + ">" + Local.Instance.Value("game_over_nights") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.night + "</color>";
        stats.GetComponent<Text>().text = statsText;
        stats.SetActive(true);
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);

        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_heists") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.totalHeists + "</color>";
        stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);

        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_items_stolen") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.totalItemsStolen + "</color>";
        stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);

        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_total_profit") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.totalMoneyEarned.ToString("n0") + "</color>";
        stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        yield return new WaitForSeconds(0.75f);

        statsText += "\n<color=" + colorText + ">" + Local.Instance.Value("game_over_reputation") + "</color>";
        statsText += ": <color=" + colorTextHighlight + ">" + Persistence.GameData.reputation.ToString("n0") + "</color>";
        stats.GetComponent<Text>().text = statsText;
        SoundManager.Instance.PlayFx("ding", 0.75f);
        // The interstitial is requested after the last stat line and before the final one-second
        // wait, and only when ads are enabled.
        if (GameRules.ENABLE_ADS) { 
            InterstitialBanner.Instance.ShowAd();
        }
        yield return new WaitForSeconds(1f);

        button.SetActive(true);

    }

    /// <summary>
    /// Listener for continue button
    /// </summary>
    public void OnClickContinue()
    {
        // Navigation goes through the GameOverScene found in the scene rather than loading scenes
        // here.
        if (newRecord)
        {
            FindObjectOfType<GameOverScene>().OnGoToRecordsScene();
        }
        else {
            FindObjectOfType<GameOverScene>().OnGoToMenuScene();
        }
    }


   
}
