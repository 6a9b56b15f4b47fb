// Stand-in for Fabric (Fabric.Runtime.Fabric and Fabric.Crashlytics.Crashlytics): the crash log is printed.
using UnityEngine;

namespace Fabric.Runtime
{
    public class Fabric
    {
        public static void Initialize() => Debug.Log("Fabric: Initialize");
    }
}

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void Log(string message) => Debug.Log("Crashlytics: " + message);
    }
}
