using UnityEngine;

/// <summary>
/// Lava tile of the lava world. A fractured tile breaks, turns to lava and cools back to rock on
/// its own; a group standing on lava is burnt at once and then every DamageInterval seconds.
/// </summary>
public class LavaCaseEffect : BoardCaseEffect
{
    public ActorViewStandAlone View;

    public AttackType LavaDamage = AttackType.Weak;
    public float BreakDelay = 1.5f;
    public float MeltDelay = 1f;
    public float CoolDelay = 4f;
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
    /// With immediate set the tile shows the new state without its transition animation. The
    /// timer of the new state starts from zero either way.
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

        if (state == LavaCaseState.Lava && m_case != null && m_case.CurrentGroup != null)
        {
            ApplyEffect(m_case.CurrentGroup);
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
        if (IsDangerous)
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
        if (m_state == LavaCaseState.Fractured && m_stateTimer >= BreakDelay)
        {
            SetState(LavaCaseState.BreakingPoint, false);
        }
        else if (m_state == LavaCaseState.BreakingPoint && m_stateTimer >= MeltDelay)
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
