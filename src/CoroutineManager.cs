/*
 * Runs delayed actions on one object that survives scene loads. Instance creates that object on
 * first read, or again after it was destroyed, and DelayedCall starts a coroutine on it that waits
 * and then invokes the action.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines on an object kept across scenes.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
    private static CoroutineManager _instance;

    public static CoroutineManager Instance
    {
        get
        {
            // Unity's bool conversion is false for a destroyed object too, so a lost container is
            // rebuilt.
            if (!_instance)
            {
                GameObject container = new GameObject("CoroutineManager (Singleton)");
                _instance = container.AddComponent<CoroutineManager>();
                DontDestroyOnLoad(container);
            }
            return _instance;
        }
    }

    public static void DelayedCall(System.Action action, float seconds)
    {
        Instance.StartCoroutine(DelayedCallCoroutine(action, seconds));
    }

    private static IEnumerator DelayedCallCoroutine(System.Action action, float seconds)
    {
        // WaitForSeconds counts scaled time, so a zero timeScale holds the action back.
        yield return new WaitForSeconds(seconds);
        action();
    }
}
