using UnityEngine;

/// <summary>
/// A thing lying on one case of the board (a coin, a rock, a bomb, a bush, a button...). Groups that
/// step on its case enter it; an item flagged DestroyItem is used up on entry.
/// </summary>
public class BaseBoardItem : MonoBehaviour
{
    public bool DestroyItem;

    BoardCase m_currentCase;

    public BoardCase CurrentCase
    {
        get { return m_currentCase; }
        set { m_currentCase = value; }
    }

    /// <summary>
    /// Puts the item on the case (an item already there is destroyed). The item keeps its position,
    /// so a caller may still tween it there. With enterGroup, a group already on the case enters it
    /// at once.
    /// </summary>
    public virtual void Initialize(BoardCase boardCase, bool enterGroup = false)
    {
        m_currentCase = boardCase;
        boardCase.SetItem(this);
        if (enterGroup && boardCase.CurrentGroup != null)
            OnEnter(boardCase.CurrentGroup);
    }

    public virtual void OnEnter(HeroGroupView group)
    {
    }

    public virtual void OnExit(HeroGroupView group)
    {
    }

    /// <summary>
    /// Takes the item off its case and slides it to a position, as a tongue or a tentacle pulls it.
    /// </summary>
    public void Move(Vector3 position, float time)
    {
        RemoveFromCase();
        LeanTween.move(gameObject, position, time).setEaseInOutCubic();
    }

    protected void RemoveFromCase()
    {
        if (m_currentCase != null && m_currentCase.CurrentItemOnTile == this)
            m_currentCase.SetItem(null);
    }

    /// <summary>
    /// Tells the current event and every enemy of a gameplay event caused by the item.
    /// </summary>
    protected static void SendGameplayEvent(BaseGameplayEvent gameplayEvent)
    {
        if (MainGameplay.Instance == null)
            return;
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.OnGameplayEvent(gameplayEvent);
        foreach (EnemyView enemy in MainGameplay.Instance.Enemies.ToArray())
        {
            if (enemy != null)
                enemy.OnGameplayEvent(gameplayEvent);
        }
    }

    protected virtual void OnDestroy()
    {
        RemoveFromCase();
    }
}
