// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): no server, so a fetch completes at once and the values are the defaults the game set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string text;
        internal ConfigValue(string text) { this.text = text; }

        public string StringValue => text ?? "";
    }

    public class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        // The game sets its defaults from a task continuation (another thread), so the map is swapped whole.
        private static volatile Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static readonly ConfigInfo info = new ConfigInfo();

        public static ConfigInfo Info => info;

        internal static void ResetAll()
        {
            defaults = new Dictionary<string, string>();
            info.FetchTime = default(DateTime);
            FirebaseLog.Clear();
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            var copy = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> kv in values)
                copy[kv.Key] = kv.Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : kv.Value?.ToString();
            defaults = copy;
            FirebaseLog.Print("FirebaseRemoteConfig: SetDefaults (" + copy.Count + " values)");
        }

        /// <summary>
        /// cacheExpiration is ignored here, unlike the SDK, which fetches only when the cached
        /// values are older than it.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            info.FetchTime = DateTime.UtcNow; // in UTC, as the SDK gives it
            FirebaseLog.Print("FirebaseRemoteConfig: FetchAsync -> nothing new (no server)");
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            FirebaseLog.Print("FirebaseRemoteConfig: ActivateFetched");
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            FirebaseLog.Flush();
            return new ConfigValue(key != null && defaults.TryGetValue(key, out string v) ? v : "");
        }
    }
}
