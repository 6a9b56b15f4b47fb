// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): custom events are printed, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}";
            Debug.Log("UnityAnalytics: CustomEvent " + customEventName + data);
            // Always Ok here, whereas Unity can also return failure results.
            return AnalyticsResult.Ok;
        }
    }
}
