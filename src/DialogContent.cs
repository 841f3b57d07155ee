/*
 * Holds one queued line of dialog: its text, the head sprite index and the balloon orientation to
 * use.
 */
using UnityEngine;
using HouseScene;
using UnityEngine.UI;

public class DialogContent
{

    public string text;
    public int headSprite;
    public DialogBalloon.Orientation orientation;

    public DialogContent(string text, int headSprite, DialogBalloon.Orientation orientation)
    {
        this.text = text;
        this.headSprite = headSprite;
        this.orientation = orientation;
    }
}
