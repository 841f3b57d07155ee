// Stand-in for the GameAnalytics SDK: every event is written to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public enum GAResourceFlowType { Undefined, Source, Sink }

    /// <summary>
    /// Events are only written to the log through Debug.Log and are not sent to the GameAnalytics
    /// service, as the real SDK does.
    /// </summary>
    public static class GameAnalytics
    {
        public static void Initialize() { Debug.Log("GameAnalytics: initialized"); }

        public static void NewDesignEvent(string eventName) { Debug.Log("GameAnalytics design: " + eventName); }

        public static void NewDesignEvent(string eventName, float value) { Debug.Log("GameAnalytics design: " + eventName + " = " + value); }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02 = null, string progression03 = null)
        {
            Debug.Log("GameAnalytics progression: " + status + " " + string.Join(":", new[] { progression01, progression02, progression03 }).TrimEnd(':'));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("GameAnalytics resource: " + flowType + " " + amount + " " + currency + " " + itemType + "/" + itemId);
        }
    }
}
