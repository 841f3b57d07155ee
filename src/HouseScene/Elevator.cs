/*
 * A stairs variant that lets the player through only with its key in the backpack, and otherwise
 * plays an error sound and a dialog.
 */
using UnityEngine;

namespace HouseScene
{
    public class Elevator : Stairs
    {
        public Pickable key;

        protected override void Interact()
        {
            if (Backpack.Instance.Contains(key))
            {
                SoundManager.Instance.PlayFx("ding");
                TresspassStairs();
            }
            else
            {
                SoundManager.Instance.PlayFx("error");
                Hud.Instance.ShowDialog(Local.Instance.Value("elevator_key_needed_dialog"), DialogBalloon.BURGLAR_HEAD);
            }
        }
    }
}
