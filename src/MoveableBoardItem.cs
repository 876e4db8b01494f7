using UnityEngine;

/// <summary>
/// A board item that enemies may push from case to case (a worm's breath, a tongue); items that
/// are not moveable are destroyed instead.
/// </summary>
public class MoveableBoardItem : BaseBoardItem
{
    public float MoveTime = 0.2f;

    /// <summary>
    /// Leaves the current case for another one and slides there.
    /// </summary>
    public void SetCase(BoardCase boardCase)
    {
        RemoveFromCase();
        Initialize(boardCase);
        LeanTween.move(gameObject, boardCase.transform.position, MoveTime).setEaseInOutCubic();
    }
}
