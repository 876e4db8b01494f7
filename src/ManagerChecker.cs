using UnityEngine;

/// <summary>
/// Makes a manager from its prefab the first time it is checked; the manager is kept across scenes,
/// so a later check finds it and makes no second one.
/// </summary>
public class ManagerChecker : MonoBehaviour
{
    public GameObject ManagerPrefab;

    public void CheckManager()
    {
        if (GameObject.Find(ManagerPrefab.name) != null)
        {
            return;
        }

        GameObject manager = Instantiate(ManagerPrefab);
        manager.name = ManagerPrefab.name;
        DontDestroyOnLoad(manager);
    }
}
