/*
 * Picks one of three sprites for a direction vector and mirrors it with flip flags, so the up,
 * diagonal and right sprites cover all eight directions.
 */
using UnityEngine;

public class OrientedSprite : MonoBehaviour
{
    public Sprite spriteUp;
    public Sprite spriteRightUp;
    public Sprite spriteRight;

    public void SetOrientation(Vector2 direction)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null) Debug.LogError("There needs to be a componenent spriteRenderer");
        // Negative components mirror the sprite, so (-1,-1) shows spriteRightUp flipped on both
        // axes.
        if (direction.x < 0) spriteRenderer.flipX = true;
        else spriteRenderer.flipX = false;

        if (direction.y < 0) spriteRenderer.flipY = true;
        else spriteRenderer.flipY = false;

        // A zero vector sets no sprite and keeps the current one.
        if (direction.y == 0) { if (direction.x != 0) spriteRenderer.sprite = spriteRight; }
        else if (direction.x == 0) { if (direction.y != 0) spriteRenderer.sprite = spriteUp; }
        else spriteRenderer.sprite = spriteRightUp;



    }

}
