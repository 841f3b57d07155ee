/*
 * A component with no behaviour that requires a SpriteRenderer on its object.
 */
using UnityEngine;

namespace HouseScene
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class ItemBalloon : MonoBehaviour
    {
    }
}
