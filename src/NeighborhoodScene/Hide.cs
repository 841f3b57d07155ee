/*
 * A clickable hiding spot: clicks go to NeighborhoodGame, and its bounds are those of its
 * BoxCollider2D.
 */
using UnityEngine;

namespace NeighborhoodScene
{
    public class Hide : MonoBehaviour, IBuilding
    {

        public void Click()
        {
            NeighborhoodGame.Instance.ClickOnHide(this);
        }

        #region IBuilding methods
        public Bounds GetBounds()
        {
            return GetComponent<BoxCollider2D>().bounds;
        }
        #endregion
    }
}
