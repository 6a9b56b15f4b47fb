// Stand-in for the Google Tag Manager plugin (GTM_Singleton, TagManagerObject): no container, so strings are empty and numbers 0.
using UnityEngine;

public class GTM_Singleton<T> where T : class, new()
{
    private static T instance;
    public static T Instance => instance ?? (instance = new T());
}

public class TagManagerObject
{
    public string GetString(string key)
    {
        Debug.Log("GTM: GetString(" + key + ") -> \"\"");
        return "";
    }

    public long GetLong(string key)
    {
        Debug.Log("GTM: GetLong(" + key + ") -> 0");
        return 0L;
    }
}
