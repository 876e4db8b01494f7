/// <summary>
/// An obstacle (a bush, an ice block) that blocks its case: no group may stand there while it lies
/// on it.
/// </summary>
public class BlockableBoardItem : BaseBoardItem
{
    public override void Initialize(BoardCase boardCase, bool enterGroup = false)
    {
        base.Initialize(boardCase, enterGroup);
        transform.position = boardCase.transform.position;
        boardCase.Blocked = true;
    }

    protected override void OnDestroy()
    {
        if (CurrentCase != null)
            CurrentCase.Blocked = false;
        base.OnDestroy();
    }
}
