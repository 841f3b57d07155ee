/*
 * Displays one dialog balloon. Initialize sets the text, loads a head sprite by index and picks a
 * left, right or centered layout. Play types the text letter by letter while a looping sound
 * plays. The whole string always stays in the Text component, with the unrevealed part drawn in
 * the balloon's background colour. The coroutine only writes shownText and sets updateText, and
 * Update copies it into textUI. A first RunCallbackFunction call during typing completes the text,
 * and a later call runs the callback given to Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using HouseScene;

public class DialogBalloon : MonoBehaviour
{
    public delegate void CallBackFunction();

    private string HEADS_SPRITES_PATH = "Sprites/Characters/heads";
    public static int GREY_CAT_HEAD = 1;
    public static int BURGLAR_HEAD = 0;
    public static int BOB_HEAD = 2;
    public static int PAUL_HEAD = 3;

    public enum Orientation
    {
        LEFT, RIGHT, NONE
    }

    public Image head;
    public string text;

    public string shownText;
    public Sprite leftDialog;
    public Sprite rightDialog;
    public Sprite centeredDialog;
    public Image leftHead;
    public Image rightHead;
    public Text textUI;
    public Color textColor = new Color(0.1254902f, 0.1254902f, 0.1254902f);
    public Color dialogBgroundColor = new Color(0.8901961f, 0.8901961f, 0.8901961f);

    /// <summary>
    /// Letters per second; Play turns 60 into a wait of 1/60 s, about 0.017 s, between letters.
    /// </summary>
    private int LETTER_TYPING_RATE = 60;

    private bool isTyping = false;
    private CallBackFunction callbackFunction;
    private bool updateText = false;

    public GameObject dialogPanel;

    private float OFFSET_Y = -5f;

    private AudioSource dialogSound;

    // Use this for initialization
    void Awake()
    {
    }


    // Update is called once per frame
    void Update()
    {
        if (updateText)
        {
            //Must do at next frame
            textUI.text = shownText;

            float height = textUI.preferredHeight;
            updateText = false;
        }

    }

    public void Initialize(string text, int headSprite, Orientation orientation, CallBackFunction callBack)
    {
        shownText = string.Empty;
        textUI.text = string.Empty;

        callbackFunction = callBack;

        this.text = text;

        // headSprite is used as an index into all sprites loaded from this path, so it must be
        // below their count.
        Sprite[] sprites = Resources.LoadAll<Sprite>(HEADS_SPRITES_PATH);
        Sprite head = Instantiate(sprites[headSprite]);
        if (orientation == Orientation.LEFT)
        {
            rightHead.gameObject.SetActive(false);
            leftHead.gameObject.SetActive(true);
            leftHead.GetComponent<Image>().sprite = head;
            dialogPanel.GetComponent<Image>().sprite = leftDialog;
        }
        else if (orientation == Orientation.RIGHT)
        {
            leftHead.gameObject.SetActive(false);
            rightHead.gameObject.SetActive(true);
            rightHead.GetComponent<Image>().sprite = head;
            dialogPanel.GetComponent<Image>().sprite = rightDialog;
        }
        else
        {
            leftHead.gameObject.SetActive(false);
            rightHead.gameObject.SetActive(false);
            dialogPanel.GetComponent<Image>().sprite = centeredDialog;
        }
    }

    public void Play()
    {

        // With empty text no typing starts and isTyping stays false, so the first
        // RunCallbackFunction call goes straight to the callback.
        if (text != string.Empty)
        {
            StartCoroutine(TypeText(text, 1f / LETTER_TYPING_RATE));
        }
    }

    public void RunCallbackFunction()
    {
        if (isTyping)
        {
            FinishTyping();
        }
        else
        {
            callbackFunction();
        }
    }

    private void FinishTyping()
    {
        // Stopping TypeText skips its own StopSound and isTyping reset, which is why both are done
        // here.
        StopAllCoroutines();
        StopSound();
        shownText = text;
        isTyping = false;
        updateText = true;
    }

    private IEnumerator TypeText(string text, float period)
    {
        isTyping = true;
        PlaySound();
        shownText = string.Empty;

        // The loop runs Length + 1 times so the last pass shows everything with an empty hidden
        // part; for "Hi" it reveals "", then "H", then "Hi".
        for (int i = 0; i <= text.Length; i++)
        {
            string visibleText = text.Substring(0, i);
            string hiddenText = i >= text.Length ? string.Empty : text.Substring(i, text.Length - i);

            // Both colours go in as hex RGB rich-text tags, so their alpha is ignored.
            shownText = "<color=#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + visibleText + "</color>" +
            "<color=#" + ColorUtility.ToHtmlStringRGB(dialogBgroundColor) + ">" + hiddenText + "</color>";

            updateText = true;
            yield return new WaitForSeconds(period);
        }

        // Force calculation of preferred height due to delay caused by text mesh updating
        Canvas.ForceUpdateCanvases();

        StopSound();
        isTyping = false;

    }

    private void PlaySound()
    {
        dialogSound = SoundManager.Instance.PlayLoop("tic_tac");
    }

    private void StopSound()
    {
        if (dialogSound != null)
        {
            SoundManager.Instance.Stop(dialogSound);
        }
    }

    public void OnDisable()
    {
        StopSound();
    }
}
