/*
 * Lets a clickable building take a click and report its world bounds.
 */
using UnityEngine;

namespace NeighborhoodScene
{
    public interface IBuilding
    {
        void Click();

        Bounds GetBounds();
    }
}
