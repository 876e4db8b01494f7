using UnityEngine;

/// <summary>
/// State of one pointer on the screen, refreshed once a frame by InputsManager: press and release
/// edges, how long it has been held, and where it was pressed. Positions are in screen pixels.
/// </summary>
public class InputScreen
{
    /// <summary>
    /// Longest gap between two taps that counts as a double click; shared by every pointer.
    /// </summary>
    public static float DOUBLECLIC_DURATION = 0.25f;

    public bool OnDown { get; private set; }
    public bool OnUp { get; private set; }
    public bool IsDown { get; private set; }
    public float PressedTimer { get; private set; }
    public Vector3 Position { get; private set; }
    public Vector3 PressedPosition { get; private set; }

    internal void Refresh(bool pressed, Vector3 position)
    {
        OnDown = pressed && !IsDown;
        OnUp = !pressed && IsDown;
        if (pressed)
            Position = position;
        if (OnDown)
        {
            PressedPosition = position;
            PressedTimer = 0f;
        }
        else if (pressed)
        {
            PressedTimer += Time.unscaledDeltaTime;
        }
        IsDown = pressed;
    }
}
