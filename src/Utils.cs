/*
 * Shared helpers: random picks, enum descriptions, sprite alpha and colour pulsing, sampling from
 * weighted and normal distributions, and conversion between world positions and isometric tiles.
 * Highlighting keeps two static dictionaries keyed by GameObject, one for the running coroutine
 * and one for the colour to restore, and runs on CoroutineManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using HouseScene;

public static class Utils
{
    /// <summary>
    /// Isometric tile axes: world tile (i, j) has its origin corner at i * RIGHT + j * UP.
    /// </summary>
    public static readonly Vector2 UP = new Vector2(1f, 0.5f);
    public static readonly Vector2 RIGHT = new Vector2(1f, -0.5f);

    private static readonly Dictionary<GameObject, Coroutine> highlights = new Dictionary<GameObject, Coroutine>();
    private static readonly Dictionary<GameObject, Color> highlightedColors = new Dictionary<GameObject, Color>();

    public static T GetRandomElement<T>(this List<T> list)
    {
        // Integer Random.Range excludes its maximum, so every index from 0 to Count - 1 can be
        // picked; a null or empty list gives default.
        return list == null || list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetRandomElement<T>(this T[] array)
    {
        return array == null || array.Length == 0 ? default(T) : array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static string GetEnumDescription(this Enum value)
    {
        // Finds the enum member by name and reads its StringValue attribute, falling back to the
        // name when the attribute or field is missing.
        FieldInfo field = value.GetType().GetField(value.ToString());
        StringValue attribute = field == null ? null : (StringValue)Attribute.GetCustomAttribute(field, typeof(StringValue));
        return attribute == null ? value.ToString() : attribute.Value;
    }

    public static void SetAlpha(this GameObject obj, float alpha)
    {
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            Color color = renderer.color;
            color.a = alpha;
            renderer.color = color;
        }
    }

    /// <summary>
    /// Index of the entry at which the running sum of the distribution passes value; -1 if none.
    /// </summary>
    public static int GetResultFromDistribution(float[] distribution, float value)
    {
        // Running total example: for [0.2, 0.5, 0.3] and value 0.6 the sums are 0.2 then 0.7, so
        // the result is 1; a value at or above the total gives -1.
        float sum = 0f;
        for (int i = 0; i < distribution.Length; i++)
        {
            sum += distribution[i];
            if (value < sum)
            {
                return i;
            }
        }
        return -1;
    }

    public static float RandomNormalDistribution(float mean, float deviation)
    {
        // Box-Muller transform; u1 starts above zero so the logarithm stays finite.
        float u1 = UnityEngine.Random.Range(float.Epsilon, 1f);
        float u2 = UnityEngine.Random.Range(0f, 1f);
        return mean + deviation * Mathf.Sqrt(-2f * Mathf.Log(u1)) * Mathf.Sin(2f * Mathf.PI * u2);
    }

    /// <summary>
    /// Pulses the object's sprite between color and its half-bright shade, once per duration
    /// seconds, once or until HighlightObjectStop; the sprite's own colour comes back at the end.
    /// </summary>
    public static void HighlightObject(GameObject obj, Color color, float duration = 0.5f, bool loop = false)
    {
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        if (renderer == null)
        {
            return;
        }
        // Stopping first restores the sprite's own colour, so the colour saved next is not a
        // half-pulsed one.
        HighlightObjectStop(obj);
        highlightedColors[obj] = renderer.color;
        highlights[obj] = CoroutineManager.Instance.StartCoroutine(HighlightCoroutine(obj, renderer, color, duration, loop));
    }

    public static void HighlightObjectStop(GameObject obj)
    {
        Coroutine coroutine;
        if (highlights.TryGetValue(obj, out coroutine))
        {
            CoroutineManager.Instance.StopCoroutine(coroutine);
            RestoreColor(obj, obj.GetComponent<SpriteRenderer>());
        }
    }

    private static IEnumerator HighlightCoroutine(GameObject obj, SpriteRenderer renderer, Color color, float duration, bool loop)
    {
        // PingPong of 2t/d runs from 0 to 1 and back once per duration, so the colour goes to the
        // shade and returns.
        Color shade = Color.Lerp(color, Color.black, 0.5f);
        for (float time = 0f; renderer != null && (loop || time < duration); time += Time.deltaTime)
        {
            Color pulse = Color.Lerp(color, shade, Mathf.PingPong(2f * time / duration, 1f));
            // Alpha is left alone so that a fade running elsewhere keeps working during the pulse.
            pulse.a = renderer.color.a;
            renderer.color = pulse;
            yield return null;
        }
        // The loop also ends when the renderer is destroyed, and the entries are removed in either
        // case.
        RestoreColor(obj, renderer);
    }

    private static void RestoreColor(GameObject obj, SpriteRenderer renderer)
    {
        if (renderer != null)
        {
            Color color = highlightedColors[obj];
            // Only the RGB channels are restored; the current alpha is kept.
            color.a = renderer.color.a;
            renderer.color = color;
        }
        highlights.Remove(obj);
        highlightedColors.Remove(obj);
    }

    public static bool Contains2D(Bounds bounds, Vector3 point)
    {
        return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
    }

    public static bool IsPointerOverUIObject(Canvas canvas)
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }

    public static Vector2 WorldToTileCenter(Vector2 position)
    {
        // Flooring gives the tile's origin corner, and the centre offset moves the point to the
        // middle of the tile.
        return Mathf.Floor(AlongRight(position)) * RIGHT + Mathf.Floor(AlongUp(position)) * UP + BaseGame.TILE_CENTER_OFFSET;
    }

    public static bool IsWestOfPosition(Vector2 position, Vector2 reference)
    {
        return AlongRight(position) < AlongRight(reference);
    }

    public static bool IsSouthOfPosition(Vector2 position, Vector2 reference)
    {
        return AlongUp(position) < AlongUp(reference);
    }

    /// <summary>
    /// Coordinates of a world point in tiles along RIGHT and UP.
    /// </summary>
    private static float AlongRight(Vector2 p)
    {
        // Inverse of the tile axes. If TILE_WIDTH is 2 and TILE_HEIGHT is 1, the point (3, 0.5) =
        // 1 * RIGHT + 2 * UP gives 1 here and 2 in AlongUp.
        return p.x / BaseGame.TILE_WIDTH - p.y / BaseGame.TILE_HEIGHT;
    }

    private static float AlongUp(Vector2 p)
    {
        return p.x / BaseGame.TILE_WIDTH + p.y / BaseGame.TILE_HEIGHT;
    }

    public static class JsonHelper
    {
        /// <summary>
        /// Reads an array written as {"Items":[...]}, since JsonUtility only reads objects.
        /// </summary>
        public static T[] FromJson<T>(string json)
        {
            return JsonUtility.FromJson<Wrapper<T>>(json).Items;
        }

        [Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }
    }
}
