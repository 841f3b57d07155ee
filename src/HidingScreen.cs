using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HidingScreen : MonoBehaviour
{
    //Seconds for fade in and fade out effects
    private static readonly float FADE_DURATION_SECS = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Plays the night animation for a given time, starting on darkness.
    /// </summary>
    public void PlayNightAnimation(float duration)
    {
        StartCoroutine(NightAnimationCoroutine(duration));        
    }

    private IEnumerator NightAnimationCoroutine(float duration)
    {
        float alpha = 0.0f;

        //Appear first
        while (alpha != 1.0f)
        {
            alpha += Time.deltaTime / FADE_DURATION_SECS;
            alpha = Mathf.Clamp01(alpha);
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                image.color = new Color(1f, 1f, 1f, alpha);
            }
            yield return null;
        }

        //Wait show
        yield return new WaitForSeconds(duration - 2.0f * FADE_DURATION_SECS);

        //Disapear finally
        while (alpha != 0.0f)
        {
            alpha -= Time.deltaTime / FADE_DURATION_SECS;
            alpha = Mathf.Clamp01(alpha);
            foreach (Image image in GetComponentsInChildren<Image>())
            {
                image.color = new Color(1f, 1f, 1f, alpha);
            }
            yield return null;
        }

        gameObject.SetActive(false);
    }

}
