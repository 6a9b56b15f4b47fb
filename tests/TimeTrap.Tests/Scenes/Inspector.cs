using System.Reflection;

namespace TimeTrap.Tests
{
    /// <summary>Sets an Inspector ([SerializeField]) field the way a scene file does.</summary>
    public static class Inspector
    {
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
