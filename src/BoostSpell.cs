using UnityEngine;

/// <summary>
/// A boost lying on a board case: the group standing there has its damage, mana, heals or gold
/// multiplied by BoostValue while the boost lasts. A Duration of zero lasts until the boost is
/// destroyed with its event.
/// </summary>
public class BoostSpell : MonoBehaviour
{
    public enum BoostType
    {
        Damage,
        Mana,
        Heal,
        Money
    }

    public BoostType Type;
    public float BoostValue = 1.5f;
    public float Duration;

    BoardCase m_case;

    public bool IsType(BoostType type)
    {
        return Type == type;
    }

    public void Initialize(BoardCase boardCase, BoostType type, float value, float duration)
    {
        Type = type;
        BoostValue = value;
        Duration = duration;
        m_case = boardCase;
        transform.position = boardCase.transform.position;
        boardCase.SetBoost(this);
        if (Duration > 0f)
            Destroy(gameObject, Duration);
    }
}
