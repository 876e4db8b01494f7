/*
 * Loads prefabs by collection and enum name from Resources, and can instantiate them or return one
 * component of the new object.
 */
using System;
using UnityEngine;

/// <summary>
/// Loads the game's prefabs by collection and name, from the Resources folder "Collection/Name".
/// </summary>
public class ResourcesManager : MonoBehaviour
{
    public static ResourcesManager Instance;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public GameObject GetResource(ResourcesCollection collection, Enum resource)
    {
        // The path is built from the enum names, for example Fight and CaseExplosionMedium give
        // "Fight/CaseExplosionMedium".
        return Resources.Load<GameObject>(collection + "/" + resource);
    }

    public GameObject Instantiate(ResourcesCollection collection, Enum resource)
    {
        return Instantiate(GetResource(collection, resource));
    }

    public T Instantiate<T>(ResourcesCollection collection, Enum resource)
    {
        // Returns the component of type T on the new object.
        return Instantiate(collection, resource).GetComponent<T>();
    }
}
