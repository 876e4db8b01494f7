using UnityEngine;

/// <summary>
/// A log rolled across a whole row or column from the board's edge: it hits every hero on its way
/// and leaves the board. The sprite and its shadow are turned for vertical throws.
/// </summary>
public class BulletLargeStick : Bullet
{
    public GameObject Shadow;

    void Awake()
    {
        DestroyedOnHit = false;
    }
}
