/*
 * Tracks heist heat and draws it as a fill bar. Heat rises by the frame time while the state is
 * HEIST, PUZZLE or BACKPACK, and ApplyHeatDamage adds to it. Every write is clamped and saved to
 * Persistence.GameData. Reaching the maximum outside god mode ends the heist through HeistGame.
 * HeatShown trails Heat by a capped step each frame and colours the bar from a gradient. The bar
 * flashes once heat passes the warning threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using HouseScene;

public class HeatMeter : MonoBehaviour
{

    /// <summary>
    /// Largest change of HeatShown per frame, not per second: up by 0.65, down by 1.15.
    /// </summary>
    private float refreshVelocityUp = 0.65f;
    private float refreshVelocityDown = 1.15f;
    private float heatWarningLimit;

    private float _heat;
    private float _heatShown;
    public Image fillBar;

    public Gradient greenToRedGradient;

    private Animator animator;
    private Coroutine flashRedCoroutine;

    private AudioSource sweepDownSound;
    public bool timeOut = false;
    public bool playing = false;

    public float Heat
    {
        get
        {
            return _heat;
        }
        set
        {
            _heat = Mathf.Clamp(value, 0, GameRules.MAX_HEAT);
            Persistence.GameData.heat = _heat;

            if (_heat >= GameRules.MAX_HEAT && !GameRules.GOD_MODE)
            {
                timeOut = true;
                playing = false;
                TimeOut();
            }
        }
    }

    public float HeatShown
    {
        get
        {
            return _heatShown;
        }
        set
        {
            _heatShown = value;
            float amount = _heatShown / GameRules.MAX_HEAT;
            fillBar.fillAmount = amount;
            fillBar.color = greenToRedGradient.Evaluate(amount);


            // Once the bar catches up with Heat, the sweep-down sound started by ReduceHeat is
            // stopped.
            if (Heat == _heatShown && sweepDownSound != null && sweepDownSound.isPlaying)
            {
                SoundManager.Instance.Stop(sweepDownSound);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        // Heat rises by one per second in Update, so the warning starts HEAT_WARNING_SECS_LEFT
        // seconds of passive heating before the maximum.
        heatWarningLimit = GameRules.MAX_HEAT - GameRules.HEAT_WARNING_SECS_LEFT;
        Heat = Persistence.GameData.heat;
        HeatShown = Heat;
    }

    // Update is called once per frame
    void Update()
    {
        //Calento siempre que esté en casa y el juego siga corriendo
        if (Persistence.GameData.gameState == Persistence.State.HEIST
            || Persistence.GameData.gameState == Persistence.State.PUZZLE
            || Persistence.GameData.gameState == Persistence.State.BACKPACK)
        {
            Heat += Time.deltaTime;
        }

        if (Heat != HeatShown)
        {
            // Example: Heat 10 and HeatShown 7 give a step of 0.65; Heat 5 and HeatShown 7 give
            // -1.15; a smaller gap closes in one frame.
            HeatShown += Mathf.Clamp(Heat - HeatShown, -refreshVelocityDown, refreshVelocityUp);
        }

        //Animación sobre la barra
        animator.SetBool("RedFlash", Heat >= heatWarningLimit);

        //Si hay tutorial en el heist y se ha mostrado ese tutorial y está en el umbral de aviso de time-out, le avisamos
        if (Persistence.GameData.gameState == Persistence.State.HEIST &&
        !Persistence.GameData.heatTipInHeistShown &&
        Heat >= heatWarningLimit)
        {
            Persistence.GameData.heatTipInHeistShown = true;
            string warning = Local.Instance.Value("heat_warning_heist_tip");
            Hud.Instance.ShowDialog(warning, DialogBalloon.BURGLAR_HEAD);
        }
    }

    /// Aumenta el calentamiento en 'amount'
    ///@amount: número de puntos a aumentar
    public bool ApplyHeatDamage(int amount)
    {
        if (Persistence.GameData.gameState == Persistence.State.HEIST
          || Persistence.GameData.gameState == Persistence.State.PUZZLE
          || Persistence.GameData.gameState == Persistence.State.BACKPACK)
        {

            Heat += amount;

            // Warning + red flash to player
            if (gameObject.activeInHierarchy)
            {
                // Restarting resets the red margin to full opacity instead of running two fades at
                // once.
                if (flashRedCoroutine != null)
                {
                    StopCoroutine(flashRedCoroutine);
                }
                flashRedCoroutine = StartCoroutine(FlashRedMargin());
            }
        }
        // Returns timeOut, which this class sets but never clears, so it also reports an earlier
        // time-out.
        return timeOut;
    }

    // Drink bip-bip after heat recovering in fevers.
    public void ReduceHeat(float amount)
    {
        Heat -= amount;
        sweepDownSound = SoundManager.Instance.PlayFx("sweep_down");
    }

    public void TimeOut()
    {
        ((HeistGame)HeistGame.Instance).MaxHeatReached();
    }

    private IEnumerator FlashRedMargin()
    {
        Image redMargin = Hud.Instance.redMargin.GetComponent<Image>();

        redMargin.gameObject.SetActive(true);

        // Alpha drops by 0.01 per step from 1, about 100 steps, and each wait lasts at least one
        // frame, so the fade takes at least 100 frames.
        for (float alpha = 1.0f; alpha > 0; alpha -= 0.01f)
        {
            Color c = redMargin.color;
            c.a = alpha;
            redMargin.color = c;
            yield return new WaitForSeconds(0.01f);
        }
        redMargin.gameObject.SetActive(false);
    }

    public bool WarningLevelPassed()
    {
        return Heat >= heatWarningLimit;
    }
}
