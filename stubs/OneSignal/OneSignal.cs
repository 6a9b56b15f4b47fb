// Stand-in for the OneSignal push SDK: initialisation is recorded and printed; no notification ever arrives.
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption { InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        Debug.Log("OneSignal: StartInit(" + appID + ")");
        return new UnityBuilder();
    }

    internal static void ResetAll()
    {
        inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    }

    public class UnityBuilder
    {
        /// <summary>
        /// Drops the handler, so it never runs; the real SDK calls it when a notification is
        /// opened.
        /// </summary>
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            return this;
        }

        public void EndInit() => Debug.Log("OneSignal: EndInit");
    }
}

public class OSNotificationOpenedResult
{
}
