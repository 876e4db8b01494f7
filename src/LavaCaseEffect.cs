using UnityEngine;

/// <summary>
/// Lava tile of the lava world. A fractured tile gives way under a group: it reaches its breaking
/// point, and BreakDelay seconds later it is lava, which cools back to rock after CoolDelay. A group
/// on lava is burnt on entering and then every DamageInterval seconds.
/// </summary>
public class LavaCaseEffect : BoardCaseEffect
{
    public ActorViewStandAlone View;

    public AttackType LavaDamage = AttackType.SuperWeak;
    public float BreakDelay = 1.5f;
    public float CoolDelay = 3f;
    public float DamageInterval = 1f;

    private LavaCaseState m_state = LavaCaseState.Rock;
    private BoardCase m_case;
    private float m_stateTimer;
    private float m_damageTimer;

    public LavaCaseState CurrentState
    {
        get { return m_state; }
    }

    public override bool IsDangerous
    {
        get { return m_state == LavaCaseState.Lava; }
    }

    public void SetCase(BoardCase boardCase)
    {
        m_case = boardCase;
        transform.position = boardCase.transform.position;
    }

    /// <summary>
    /// With immediate set the tile shows the new state without its transition animation. A tile
    /// fractured under a group goes on to its breaking point at once.
    /// </summary>
    public void SetState(LavaCaseState state, bool immediate)
    {
        m_state = state;
        m_stateTimer = 0f;
        View.SetState(state.ToString());
        if (!immediate)
        {
            View.PlayAction(state.ToString(), false);
        }

        HeroGroupView group = m_case != null ? m_case.CurrentGroup : null;
        if (group == null)
        {
            return;
        }

        if (state == LavaCaseState.Fractured)
        {
            SetState(LavaCaseState.BreakingPoint, immediate);
        }
        else if (state == LavaCaseState.Lava)
        {
            ApplyEffect(group);
        }
    }

    public void SetStateIfNotLava(LavaCaseState state)
    {
        if (m_state != LavaCaseState.Lava)
        {
            SetState(state, false);
        }
    }

    public override void ApplyEffect(HeroGroupView group)
    {
        m_damageTimer = 0f;
        if (group == null || group.CanAvoidAttack)
        {
            return;
        }

        group.AreaDamage(MainGameplay.Instance.Datas.GetStatValue(LavaDamage));
    }

    public override void OnEnter(HeroGroupView currentGroup)
    {
        if (currentGroup == null)
        {
            return;
        }

        if (m_state == LavaCaseState.Fractured)
        {
            SetState(LavaCaseState.BreakingPoint, false);
        }
        else if (IsDangerous)
        {
            ApplyEffect(currentGroup);
        }
    }

    private void Update()
    {
        if (m_case == null)
        {
            return;
        }

        m_stateTimer += Time.deltaTime;
        if (m_state == LavaCaseState.BreakingPoint && m_stateTimer >= BreakDelay)
        {
            SetState(LavaCaseState.Lava, false);
        }
        else if (m_state == LavaCaseState.Lava)
        {
            if (m_stateTimer >= CoolDelay)
            {
                SetState(LavaCaseState.Rock, false);
                return;
            }

            if (m_case.CurrentGroup != null)
            {
                m_damageTimer += Time.deltaTime;
                if (m_damageTimer >= DamageInterval)
                {
                    ApplyEffect(m_case.CurrentGroup);
                }
            }
        }
    }
}
