/*
 * Runs after the frame's movement and recentres on the starring sprite whenever that sprite has
 * moved. It leaves the camera where it is while pan is set, or when something else moved the
 * camera since the last frame.
 */
using UnityEngine;

namespace HouseScene
{
    public class PlayerCamera : NeighborhoodCamera
    {
        public SpriteRenderer starring;

        Vector2 lastPosition;
        Vector2 lastStarringPosition;

        void LateUpdate()
        {
            if (starring != null)
            {
                Vector2 starringPosition = starring.transform.position;
                bool movedByOthers = (Vector2)transform.position != lastPosition;
                if (!pan && !movedByOthers && starringPosition != lastStarringPosition)
                {
                    MoveToPosition(starringPosition);
                }
                lastStarringPosition = starringPosition;
            }
            lastPosition = transform.position;
        }
    }
}
