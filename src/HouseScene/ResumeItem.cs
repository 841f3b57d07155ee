using UnityEngine;
using UnityEngine.UI;

namespace HouseScene
{
    [RequireComponent(typeof(Animator))]
    public class ResumeItem : MonoBehaviour
    {
        static readonly string HIDDEN_VALUE = "???";

        public Text valueText;
        public Image image;

        public void SetValue(int value, bool isUnique)
        {
            valueText.text = "+ " + (isUnique ? HIDDEN_VALUE : value.ToString());
        }

        public void SetSprite(Sprite sprite)
        {
            image.sprite = sprite;
        }
    }
}
