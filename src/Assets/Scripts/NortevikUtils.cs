/*
 * Logging helpers that stamp each message with game time and always forward it to Crashlytics,
 * echoing it to the Unity console only when AppController.isDebugBuild is true.
 */
using timetrap.domain;

public class NortevikUtils : UnityEngine.MonoBehaviour {

    public static void NortevikDebugOut(object msg) {
        // The concatenation turns msg into a string; at 3.5 seconds the prefix reads "03.50 | ".
        msg = UnityEngine.Time.time.ToString("00.00") + " | " + msg;
        if (AppController.isDebugBuild) {
            UnityEngine.Debug.Log(msg);
        }
        Fabric.Crashlytics.Crashlytics.Log(msg.ToString());
    }

	public static void NortevikDebugError(object msg) {
        msg = UnityEngine.Time.time.ToString("00.00") + " | " + msg;
        Fabric.Crashlytics.Crashlytics.Log(msg.ToString());
        if (AppController.isDebugBuild) {
			UnityEngine.Debug.LogError(msg);
		}
	}

    public static void NortevikDebugWarning(object msg) {
        msg = UnityEngine.Time.time.ToString("00.00") + " | " + msg;
        Fabric.Crashlytics.Crashlytics.Log(msg.ToString());
        if (AppController.isDebugBuild) {
            UnityEngine.Debug.LogWarning(msg);
        }
    }
}
