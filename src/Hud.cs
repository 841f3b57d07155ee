/*
 * Drives the scene's on-screen layer through a static Instance set in Awake. It forwards dialogs
 * to the dialog manager and spawns floating text that rises and is then destroyed. It shows money,
 * reputation and night from the saved game, switches between the in-game and transition layouts,
 * and fades the transition screen. It also routes button presses to the game, the player and the
 * sound manager. Optional objects go through SetActive, which skips empty fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using HouseScene;

/// <summary>
/// The scene's HUD, on the GameObject of its Canvas. Fields a scene does not use may stay empty.
/// </summary>
public class Hud : MonoBehaviour
{
    private static readonly string FLOATING_TEXT_PATH = "Prefabs/GUI/FloatingText";
    private static readonly float FLOATING_TEXT_SECS = 2f;
    private static readonly float FLOATING_TEXT_SPEED = 0.5f;

    /// <summary>
    /// Set in Awake, so Instance is null until a Hud has woken, and the most recent one to wake
    /// replaces any earlier one.
    /// </summary>
    private static Hud _instance;
    public static Hud Instance { get { return _instance; } }

    public GameObject inGameHUD;
    public HeistResume missionResume;
    public HeatMeter heatMeter;
    public DialogManager dialogManager;
    public GameObject transitionScreen;
    public GameObject exitConfirmation;
    public GameObject redMargin;
    public GameObject alarmMark;
    public GameObject buttonOk;
    public GameObject buttonBackpack;
    public GameObject buttonExit;
    public GameObject buttonSilentWalk;
    public Text moneyText;
    public Text reputationText;
    public Text nightText;

    /// <summary>
    /// The button flags are kept apart from the buttons so that SwitchToHouseHud can restore each
    /// button to its last chosen state.
    /// </summary>
    private bool backpackEnabled = true;
    private bool exitEnabled = true;
    private bool silentWalkEnabled = true;
    private Coroutine transitionCoroutine;

    public bool BackpackEnabled
    {
        get { return backpackEnabled; }
        set { backpackEnabled = value; SetActive(buttonBackpack, value); }
    }

    public bool ExitEnabled
    {
        get { return exitEnabled; }
        set { exitEnabled = value; SetActive(buttonExit, value); }
    }

    public bool SilentWalkEnabled
    {
        get { return silentWalkEnabled; }
        set { silentWalkEnabled = value; SetActive(buttonSilentWalk, value); }
    }

    void Awake()
    {
        _instance = this;
    }

    public void ShowDialog(string text, int head)
    {
        dialogManager.EnqueueDialog(text, head);
    }

    /// <summary>
    /// Shows the text in a centred balloon without a head.
    /// </summary>
    public void ShowDialog(string text)
    {
        dialogManager.queuedDialogs.Enqueue(new DialogContent(text, DialogBalloon.BURGLAR_HEAD, DialogBalloon.Orientation.NONE));
    }

    public bool IsDialogFinished()
    {
        // Finished means nothing is queued and the balloon is no longer active, so the last dialog
        // counts until it closes.
        return dialogManager.queuedDialogs.Count == 0 && !dialogManager.dialogBalloon.gameObject.activeInHierarchy;
    }

    public void ShowFloatingText(string text, Vector2 worldPosition)
    {
        GameObject floatingText = Instantiate(Resources.Load<GameObject>(FLOATING_TEXT_PATH));
        floatingText.transform.position = new Vector3(worldPosition.x, worldPosition.y, BaseGame.Z_DEPTH_TOP);
        floatingText.GetComponentInChildren<Text>().text = text;
        StartCoroutine(FloatingTextCoroutine(floatingText));
    }

    private IEnumerator FloatingTextCoroutine(GameObject floatingText)
    {
        // The text rises FLOATING_TEXT_SPEED units per second for FLOATING_TEXT_SECS seconds,
        // ending about 1 unit above where it started.
        for (float time = 0f; time < FLOATING_TEXT_SECS; time += Time.deltaTime)
        {
            floatingText.transform.position += Vector3.up * FLOATING_TEXT_SPEED * Time.deltaTime;
            yield return null;
        }
        Destroy(floatingText);
    }

    /// <returns>True when the heat reached its maximum.</returns>
    public bool ApplyTimeDamage(int amount)
    {
        return heatMeter.ApplyHeatDamage(amount);
    }

    public void UpdateHud()
    {
        if (moneyText != null)
        {
            // The n0 format groups thousands with the current culture's separator and shows no
            // decimals.
            moneyText.text = Persistence.GameData.money.ToString("n0");
        }
        if (reputationText != null)
        {
            reputationText.text = Persistence.GameData.reputation.ToString("n0");
        }
        if (nightText != null)
        {
            // Nights are counted from zero in the save, so the number shown is one higher.
            nightText.text = Local.Instance.Value("night") + " " + (Persistence.GameData.night + 1);
        }
    }

    public void SwitchToHouseHud()
    {
        SetActive(inGameHUD, true);
        SetActive(buttonBackpack, backpackEnabled);
        SetActive(buttonExit, exitEnabled);
        SetActive(buttonSilentWalk, silentWalkEnabled);
    }

    public void SwitchToTransitionHud()
    {
        SetActive(inGameHUD, false);
        SetActive(transitionScreen, true);
    }

    public void FadeInTransitionScreen(float seconds)
    {
        FadeTransitionScreen(0f, 1f, seconds);
    }

    public void FadeOutTransitionScreen(float seconds)
    {
        FadeTransitionScreen(1f, 0f, seconds);
    }

    private void FadeTransitionScreen(float from, float to, float seconds)
    {
        // Stopping the running fade keeps its final alpha and SetActive from landing on top of the
        // new fade.
        if (transitionCoroutine != null)
        {
            StopCoroutine(transitionCoroutine);
        }
        transitionScreen.SetActive(true);
        transitionCoroutine = StartCoroutine(FadeCoroutine(transitionScreen.GetComponent<Image>(), from, to, seconds));
    }

    private IEnumerator FadeCoroutine(Image image, float from, float to, float seconds)
    {
        // A zero or negative length skips the loop and jumps straight to the target alpha.
        for (float time = 0f; time < seconds; time += Time.deltaTime)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(from, to, time / seconds));
            yield return null;
        }
        image.color = new Color(image.color.r, image.color.g, image.color.b, to);
        // The screen stays active after fading in and is switched off once it is fully
        // transparent.
        transitionScreen.SetActive(to > 0f);
    }

    public void ShowExitConfirmation(bool show)
    {
        exitConfirmation.SetActive(show);
    }

    public void ButtonBackpackPressed()
    {
        if (Persistence.GameData.gameState == Persistence.State.HEIST)
        {
            BaseGame.Instance.OpenBackpack();
        }
    }

    public void ButtonOkPressed()
    {
        BaseGame.Instance.CloseBackPack();
    }

    public void ButtonExitPressed()
    {
        BaseGame.Instance.ButtonExitPressed();
    }

    public void ButtonSilentWalkPressed()
    {
        SoundManager.Instance.PlayFx("click");
        // Toggles between SLOW and NORMAL; any other speed becomes SLOW.
        Player.Instance.Speed = Player.Instance.Speed == Player.SpeedType.SLOW ? Player.SpeedType.NORMAL : Player.SpeedType.SLOW;
    }

    private static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }
}
