/*
 * Chooses which end panel to show and applies the outcome of the optional last call. The last call
 * canvas appears only when ads are enabled and no last call was made yet; otherwise the game over
 * canvas appears. A call waits for the ringing sound, rolls against a chance that falls as
 * reputation rises, and has the last call canvas show a message whose callback returns to the game
 * over canvas or loads the Neighborhood scene with heat reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScene : MonoBehaviour
{
    public GameOverCanvasController gameOverCanvas;
    public LastCallCanvasController lastCallCanvas;

    private void Awake()
    {
        // Both canvases start hidden so that Start can turn on exactly one of them.
        lastCallCanvas.gameObject.SetActive(false);
        gameOverCanvas.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        if (GameRules.ENABLE_ADS && !Persistence.GameData.lastCallAlreadyMade)
        {
            lastCallCanvas.gameObject.SetActive(true);
        }
        else {
            gameOverCanvas.gameObject.SetActive(true);
        }

    }

    #region game over popup actions
    /// <summary>
    /// Loads the top scores scene
    /// </summary>
    public void OnGoToRecordsScene()
    {
        SceneManager.LoadScene("TopScores");
    }

    public void OnGoToMenuScene()
    {
        SceneManager.LoadScene("Menu");
    }

    #endregion Game Over Popup


    #region last call call

    

    public float GetLastCallSuccessChance()
    {
        // Mathf.Lerp clamps its factor to 0..1, so zero reputation gives LAST_CALL_MAX_CHANCE,
        // reputation at or above LAST_CALL_MAX_REPUTATION gives LAST_CALL_MIN_CHANCE, and half of
        // it gives the midpoint.
        float chance = Mathf.Lerp(GameRules.LAST_CALL_MAX_CHANCE, GameRules.LAST_CALL_MIN_CHANCE,
            Persistence.GameData.reputation / GameRules.LAST_CALL_MAX_REPUTATION);
        return chance;
    }

    public void OnPressCall()
    {
        StartCoroutine(PhoneCallCoroutine());
    }

    public void OnPressDontCall()
    {
        lastCallCanvas.gameObject.SetActive(false);
        gameOverCanvas.gameObject.SetActive(true);
    }

    public void FailMessageCallBack()
    {
        // Setting this flag keeps Start from offering the call again while it stays set.
        Persistence.GameData.lastCallAlreadyMade = true;
        lastCallCanvas.gameObject.SetActive(false);
        gameOverCanvas.gameObject.SetActive(true);
    }

    public void SuccessMessageCallBack()
    {
        Persistence.GameData.lastCallAlreadyMade = true;
        Persistence.GameData.heat = 0.9f * GameRules.MAX_HEAT;
        SceneManager.LoadScene("Neighborhood");
    }

    public void BigSuccessMessageCallBack()
    {
        Persistence.GameData.lastCallAlreadyMade = true;
        Persistence.GameData.heat = 0.1f * GameRules.MAX_HEAT;
        Persistence.GameData.money += GameRules.LAST_CALL_COMPENSATION_MONEY;
        SceneManager.LoadScene("Neighborhood");
    }

    System.Collections.IEnumerator PhoneCallCoroutine()
    {
        SoundManager.Instance.PlayFx("ringing_tone_hang_up");

        yield return new WaitForSeconds(3.75f);

        float rnd = Random.Range(0f, 1f);
        float chance = GetLastCallSuccessChance();

        // With a chance of 0.5, a roll above 0.5 fails, one below 0.15 is a big success, and
        // anything between is a plain success.
        if (rnd > chance)
        {
            lastCallCanvas.ShowFailMessage();
        }
        else if (rnd < chance * 0.3f)
        { 
            lastCallCanvas.ShowBigSuccessMessage();
        }
        else {
            lastCallCanvas.ShowSuccessMessage();
        }


    }
    #endregion
}
