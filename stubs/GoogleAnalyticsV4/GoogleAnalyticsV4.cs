// Stand-in for the Google Analytics v4 plugin component (GoogleAnalyticsV4): hits are printed, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Debug.Log("GoogleAnalyticsV4: LogEvent " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);

    public void LogException(string exceptionDescription, bool isFatal) =>
        Debug.Log("GoogleAnalyticsV4: LogException " + exceptionDescription + (isFatal ? " (fatal)" : ""));
}
