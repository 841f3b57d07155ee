/*
 * Fills one summary entry: its child Text shows the gain as "+ 42", or "+ ???" for a unique item,
 * and its own Image shows the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HouseScene
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(Animator))]
    public class ResumeItem : MonoBehaviour
    {
        static readonly string HIDDEN_VALUE = "???";

        public void SetValue(int value, bool isUnique)
        {
            GetComponentInChildren<Text>().text = "+ " + (isUnique ? HIDDEN_VALUE : value.ToString());
        }

        public void SetSprite(Sprite sprite)
        {
            GetComponent<Image>().sprite = sprite;
        }
    }
}
