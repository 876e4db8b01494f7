/// <summary>
/// An event played as a fight against EnemyType. The fight steps (create, start, wait, stop,
/// clean, life bars and rewards) come from BaseGameEvent; this adds the enemy and its life.
/// </summary>
public class BaseFightGameEvent : BaseGameEvent
{
    public EnemyType EnemyType;

    protected EnemyView m_enemy;

    public BaseFightGameEvent(EnemyType enemyType)
    {
        EnemyType = enemyType;
    }

    /// <summary>
    /// Life of the fight's enemy, -1 when it is not made yet.
    /// </summary>
    public virtual int GetEnemyLife(int index = 0)
    {
        if (index == 0 && m_enemy != null)
            return (int)m_enemy.Life;
        return -1;
    }
}
