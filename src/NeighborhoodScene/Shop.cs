/*
 * Shop building that opens the shop screen when clicked and reports its collider's bounds.
 */
using UnityEngine;
namespace NeighborhoodScene {
    public class Shop : MonoBehaviour, IBuilding {
    #region IBuilding implementation
    public void Click () {
        NeighborhoodGame.Instance.GoToShop ();
    }
    public Bounds GetBounds () { return GetComponent<BoxCollider2D> ().bounds; }
    #endregion
}
}
