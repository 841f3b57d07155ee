/*
 * Relays the player entering and leaving this trigger collider to the Interactive components below
 * it. When the trigger is one of its parent Entrance's two triggers, it also calls that entrance's
 * peek handlers. CheckPlayerInRange sends the enter notice again for a player who is already
 * touching the collider.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene
{
    public class TriggerByPlayer : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag(Constants.PLAYER_TAG))
            {
                Entrance entrance = GetEntrance();
                if (entrance != null)
                {
                    // The entrance hears of the peek before the interactives on entry, but after
                    // them on exit.
                    entrance.OnEnterPeekTrigger();
                }
                NotifyPlayerEnters();
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag(Constants.PLAYER_TAG))
            {
                foreach (Interactive interactive in GetInteractives())
                {
                    interactive.OnPlayerExitsInteractiveArea();
                }
                Entrance entrance = GetEntrance();
                if (entrance != null)
                {
                    entrance.OnExitPeekTrigger();
                }
            }
        }

        public void CheckPlayerInRange()
        {
            if (Player.Instance.GetComponent<Collider2D>().IsTouching(GetComponent<Collider2D>()))
            {
                NotifyPlayerEnters();
            }
        }

        void NotifyPlayerEnters()
        {
            foreach (Interactive interactive in GetInteractives())
            {
                interactive.OnPlayerEntersInteractiveArea();
            }
        }

        List<Interactive> GetInteractives()
        {
            List<Interactive> interactives = new List<Interactive>(GetComponentsInChildren<Interactive>());
            // The entrance sits on the parent, out of reach of GetComponentsInChildren, so it is
            // added here when it is itself Interactive.
            if (GetEntrance() is Interactive entrance)
            {
                interactives.Add(entrance);
            }
            return interactives;
        }

        Entrance GetEntrance()
        {
            Entrance entrance = transform.parent != null ? transform.parent.GetComponent<Entrance>() : null;
            // A parent Entrance counts only if this object is one of its two trigger objects;
            // other children of an entrance get no entrance.
            if (entrance != null && (entrance.triggerTop == gameObject || entrance.triggerBottom == gameObject))
            {
                return entrance;
            }
            return null;
        }
    }
}
