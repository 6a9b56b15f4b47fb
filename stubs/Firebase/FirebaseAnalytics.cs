// Stand-in for Firebase Analytics (Firebase.Analytics): events are printed, nothing is sent.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() => name + "=" + System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelEnd = "level_end";
        public const string EventLevelStart = "level_start";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string ParameterLevel = "level";
        public const string ParameterLevelName = "level_name";
        public const string ParameterScore = "score";

        public static void LogEvent(string name) => Print(name);

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            Print(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters) => Print(name, parameters);

        /// <summary>
        /// Nothing checks event or parameter names here, whereas Firebase rejects names that break
        /// its length and character rules.
        /// </summary>
        private static void Print(string name, params Parameter[] parameters) =>
            Debug.Log("FirebaseAnalytics: LogEvent " + name + (parameters.Length > 0 ? " {" + string.Join(", ", parameters.Select(p => p?.ToString())) + "}" : ""));
    }
}
