/*
 * Drives the game-over last-call screen. It fades out a white cover, then reveals the title, the
 * chance text and a question panel in turn. A watch-video button follows the rewarded video's
 * readiness. When a reward is granted, the question panel hides and GameOverScene.OnPressCall
 * runs; the No button calls OnPressDontCall. The Show…Message methods queue localized dialog lines
 * in the DialogManager. Each one points its callback at the matching GameOverScene handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the last call animation and it's dialog windows.
/// </summary>
public class LastCallCanvasController : MonoBehaviour
{

    // -------------------------------------------
    // References
    // -------------------------------------------
    [SerializeField]
    private RewardedVideo rewardedVideo;

    public GameObject transitionScreen;
    public GameObject title;
    public GameObject text;
    public GameObject questionPanel;
    /// <summary>
    /// Receives the queued last-call dialog lines and their end callback.
    /// </summary>
    public DialogManager dialogManager;

    /// <summary>
    /// Watch video button
    /// </summary>
    [Space(20)]
    public GameObject watchVideoButton;
    public Sprite buttonEnabled;
    public Sprite buttonDisabled;
    public Color textColorAvailable;
    public Color textColorUnavailable;

    // -------------------------------------------
    // Fields
    // -------------------------------------------
    protected float TRANSITION_TIME = 1.5f; 
    /// <summary>
    /// Holds the style last applied to the button, so Update restyles only when readiness changes.
    /// </summary>
    private bool isButtonEnabled;
    private Queue<DialogContent> queuedDialogs;

    public bool IsButtonEnabled { get => isButtonEnabled; }
    

    // -------------------------------------------
    // Methods
    // -------------------------------------------
    private void Awake() {
        // Activates the rewarded-video object before Start; Update polls its IsReady.
        rewardedVideo.gameObject.SetActive(true);
    }

    private void Start() {
  
        this.transitionScreen.SetActive(true);
        // Starts with the cover fully opaque white; AnimationCoroutine fades it out.
        this.transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        this.title.SetActive(false);
        this.text.SetActive(false);
        this.questionPanel.SetActive(false);
        // The button starts disabled and shows the loading label until a video is ready.
        this.DisableButton();

        this.title.GetComponent<Text>().text = Local.Instance.Value("last_call_title");
        // Relies on the panel's hierarchy: child 0 holds the question text and child 2 holds the
        // No button's label.
        this.questionPanel.transform.GetChild(0).GetComponent<Text>().text = Local.Instance.Value("last_call_question");
        this.questionPanel.transform.GetChild(2).GetComponentInChildren<Text>().text = Local.Instance.Value("no_button");
        
        

        string lastCallText = Local.Instance.Value("last_call_text");
        var chance = GameObject.FindObjectOfType<GameOverScene>().GetLastCallSuccessChance();
        // The chance is a fraction. For 0.35, Mathf.Round(35) gives 35, and "35" replaces %chance
        // in the localized text.
        lastCallText = lastCallText.Replace("%chance", Mathf.Round(chance * 100).ToString());
        this.text.GetComponent<Text>().text = lastCallText;

        StartCoroutine(this.AnimationCoroutine());
    }

    private void Update() {
        // Acts only when readiness and the button state disagree, so the button is not restyled
        // every frame.
        if (this.rewardedVideo != null && rewardedVideo.IsReady != isButtonEnabled) {
            if(rewardedVideo.IsReady) {
                this.EnableButton();
            } else {
                this.DisableButton();
            }
        }
    }

    private void DisableButton() {
        this.watchVideoButton.GetComponent<Button>().interactable = false;
        this.watchVideoButton.GetComponent<Image>().sprite = buttonDisabled;
        this.watchVideoButton.GetComponentInChildren<Text>().color = textColorUnavailable;
        this.watchVideoButton.GetComponentInChildren<Text>().text = Local.Instance.Value("loading");
        this.isButtonEnabled = false;
        // Forces the layout to rebuild now, so the new label and sprite show at once.
        Canvas.ForceUpdateCanvases();
    }

    private void EnableButton() {
        this.watchVideoButton.GetComponent<Button>().interactable = true;
        this.watchVideoButton.GetComponent<Image>().sprite = buttonEnabled;
        this.watchVideoButton.GetComponentInChildren<Text>().color = textColorAvailable;
        // The enabled label is upper-cased; the loading label is not.
        this.watchVideoButton.GetComponentInChildren<Text>().text = Local.Instance.Value("watch_video").ToUpper();
        this.isButtonEnabled = true;
        Canvas.ForceUpdateCanvases();
    }

    public IEnumerator AnimationCoroutine() {

        float alpha = 1;

        // Each frame removes deltaTime / TRANSITION_TIME from alpha. Clamp01 lets the loop end on
        // exactly 0. At 60 fps with 1.5 seconds that is about 0.011 per frame, roughly 90 frames.
        while (alpha != 0) {

            alpha -= Time.deltaTime / TRANSITION_TIME;
            alpha = Mathf.Clamp01(alpha);
            this.transitionScreen.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            yield return 0;
        }

        // Reveals the title, then the text after 1 s, then the question panel after a further 1.5
        // s, with a pop for each.
        this.title.SetActive(true);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        yield return new WaitForSeconds(1f);
        this.text.SetActive(true);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        yield return new WaitForSeconds(1.5f);
        SoundManager.Instance.PlayFx("pop", 0.75f);
        this.questionPanel.SetActive(true);
    }

    public void ShowFailMessage() {
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_intro"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_fail_1"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_fail_2"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_fail_3"), DialogBalloon.PAUL_HEAD);
        // Overwrites any earlier callback with the fail handler.
        dialogManager.callback = FindObjectOfType<GameOverScene>().FailMessageCallBack;
    }

    public void ShowSuccessMessage() {
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_intro"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_success_1"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_success_2"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_success_3"), DialogBalloon.PAUL_HEAD);
        dialogManager.callback = FindObjectOfType<GameOverScene>().SuccessMessageCallBack;
    }

    /// <summary>
    /// The big-success path queues six lines instead of four.
    /// </summary>
    public void ShowBigSuccessMessage() {
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_intro"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_big_success_1"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_big_success_2"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_big_success_3"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_big_success_4"), DialogBalloon.PAUL_HEAD);
        dialogManager.EnqueueDialog(Local.Instance.Value("last_call_big_success_5"), DialogBalloon.PAUL_HEAD);
        dialogManager.callback = FindObjectOfType<GameOverScene>().BigSuccessMessageCallBack;
    }

    public void OnClickCall() {

        /// Adding an event listener
        SoundManager.Instance.PlayFx("pop");
        Debug.Log("Watch video");

        // Removing the handler before adding it keeps repeated clicks from subscribing it twice.
        // Removing a handler that is not subscribed does nothing.
        rewardedVideo.rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardedVideo.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardedVideo.ShowVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args) {
        string type = args.Type;
        double amount = args.Amount;
        // The reward's type and amount are only logged; the call goes ahead whatever they are.
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

        // Hides the question panel so the choice cannot be made again.
        questionPanel.SetActive(false);
        GameObject.FindObjectOfType<GameOverScene>().OnPressCall();
    }

    public void OnClickNo() {
        SoundManager.Instance.PlayFx("pop");
        GameObject.FindObjectOfType<GameOverScene>().OnPressDontCall();
    }

    public void OnDestroy() {
        Debug.Log("Unregister HandleRewardBasedVideoRewarded");
        // Unsubscribes so a later reward event does not reach this destroyed controller.
        rewardedVideo.rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
    }
}
