using UnityEngine;

/// <summary>
/// Finds the scene's object of type T on first use and keeps it; once it is destroyed, the next
/// read finds again, giving null when the scene has none.
/// </summary>
public static class JigSingleton<T> where T : Object
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Object.FindAnyObjectByType<T>();
            }
            return _instance;
        }
    }
}
