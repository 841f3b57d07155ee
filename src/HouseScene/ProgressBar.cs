/*
 * Shows a fill that grows from empty to full over a set number of seconds and sets completed once
 * time runs out. Initialize shows the object and restarts the timer, Update advances it each frame
 * until completed, and Stop resets the bar and hides it. The fill is drawn on the first child,
 * either as an Image fill amount or as the x scale of a SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HouseScene
{
    public class ProgressBar : MonoBehaviour
    {
        public bool completed;

        float duration;
        float elapsed;

        public void Initialize(float seconds)
        {
            duration = seconds;
            elapsed = 0;
            completed = false;
            gameObject.SetActive(true);
            ShowFill(0);
        }

        void Update()
        {
            if (completed)
            {
                return;
            }
            elapsed += Time.deltaTime;
            completed = elapsed >= duration;
            // A zero or negative duration completes on the first frame and shows a full bar
            // instead of dividing by zero.
            ShowFill(duration > 0 ? elapsed / duration : 1);
        }

        public void Stop()
        {
            elapsed = 0;
            completed = false;
            ShowFill(0);
            gameObject.SetActive(false);
        }

        void ShowFill(float amount)
        {
            if (transform.childCount == 0)
            {
                return;
            }
            amount = Mathf.Clamp01(amount);
            Transform fill = transform.GetChild(0);
            Image image = fill.GetComponent<Image>();
            if (image != null)
            {
                image.fillAmount = amount;
            }
            else if (fill.GetComponent<SpriteRenderer>() != null)
            {
                // Scale 1 stands for full width; the sprite's pivot decides which side the bar
                // grows from.
                fill.localScale = new Vector3(amount, fill.localScale.y, fill.localScale.z);
            }
        }
    }
}
