using UnityEngine;

/// <summary>
/// Keeps the live instance of a manager found in the scene, so callers do not search for it each
/// time; it is searched again once the kept one is destroyed.
/// </summary>
public static class InstanceCache<T> where T : Object
{
    static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = Object.FindObjectOfType<T>();
            return s_instance;
        }
    }
}
