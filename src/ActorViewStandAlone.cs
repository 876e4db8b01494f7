using System;
using UnityEngine;

/// <summary>
/// An actor that is no entity's own visual: a prop, an effect or a part of a boss that its script
/// drives by state and action names.
/// </summary>
public class ActorViewStandAlone : ActorView
{
    private int m_frameOffset;
    private int m_heldFrame = -1;

    public bool HasState(string name)
    {
        return States.Exists(s => s.Name == name);
    }

    /// <summary>
    /// Shifts the looping state by a random number of frames, so copies of one prop do not all
    /// move alike.
    /// </summary>
    public void SetRandomFrame()
    {
        if (CurrentState == null || CurrentState.Sprites.Length == 0)
            return;
        m_frameOffset = UnityEngine.Random.Range(0, CurrentState.Sprites.Length);
        ShowShiftedFrame();
    }

    /// <summary>
    /// Holds the state on one of its frames, so copies of one prop can each show a different part.
    /// </summary>
    public void SetFrame(int frame)
    {
        m_heldFrame = frame;
        ShowHeldFrame();
    }

    void LateUpdate()
    {
        if (m_heldFrame >= 0 && !IsActionPlaying())
            ShowHeldFrame();
        else if (m_frameOffset != 0 && !IsActionPlaying())
            ShowShiftedFrame();
    }

    private void ShowHeldFrame()
    {
        if (SpriteRenderer == null || CurrentState == null || CurrentState.Sprites.Length == 0)
            return;
        SpriteRenderer.sprite = CurrentState.Sprites[m_heldFrame % CurrentState.Sprites.Length];
    }

    private void ShowShiftedFrame()
    {
        if (SpriteRenderer == null || CurrentState == null)
            return;
        Sprite[] sprites = CurrentState.Sprites;
        int frame = Array.IndexOf(sprites, SpriteRenderer.sprite);
        if (frame >= 0)
            SpriteRenderer.sprite = sprites[(frame + m_frameOffset) % sprites.Length];
    }
}
