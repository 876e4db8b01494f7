/*
 * Destroys its own GameObject during Awake, removing it as soon as it loads.
 */
using UnityEngine;

public class IOSRoot : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject);
    }
}
