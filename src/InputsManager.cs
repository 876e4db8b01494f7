using UnityEngine;

/// <summary>
/// Persistent manager that reads the pointer once a frame into InputScreen0 for every screen.
/// </summary>
public class InputsManager : MonoBehaviour
{
    public static InputsManager Instance;

    public InputScreen InputScreen0 = new InputScreen();

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    void Update()
    {
        InputScreen0.Refresh(Input.GetMouseButton(0), Input.mousePosition);
    }
}
