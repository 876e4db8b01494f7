/*
 * Drives a lava troll enemy whose attacks crack lava tiles: one fractures every case, the other
 * drops a fireball on a four-case block, cracking rock there, destroying non-blockable items, and
 * damaging and briefly stunning hero groups. Its action list runs through PhaseAIBehavior keyed on
 * a life threshold. Attack4Case fills m_targetCases, which CheckDamage then reads, so the two run
 * in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AILavaTroll : BaseAI
{
    public AIAttackDefinition Attack;
    /// <summary>
    /// Seconds the shadow marker shows before the fireball falls; set from the first AI parameter.
    /// </summary>
    public float DelayAfterShadow = 1.5f;
    /// <summary>
    /// Life threshold handed to PhaseAIBehavior; set from the second AI parameter's integer value.
    /// </summary>
    public int LifeThresholdPhase = 75;

    /// <summary>
    /// Groups stunned by the last impact, kept so CheckDamage can unstun them a second later.
    /// </summary>
    private List<HeroGroupView> m_heroesHit = new List<HeroGroupView>();

    /// <summary>
    /// The four cases under the current fireball, written in place by Get4CaseByPoint.
    /// </summary>
    BoardCase[] m_targetCases = new BoardCase[4];

    public AILavaTroll(EnemyView enemy) : base(enemy)
    {
        // AIParams 
        List<FieldData> aiParams = enemy.Informations.AIParams;
        // 1- skill definition
        Attack = aiParams[0].AttackDefinition;
        // 2- list of actions
        ListActions = aiParams[1].ListSequenceActions;
        // 3- 1 attack delay
        DelayAfterShadow = aiParams[0].FloatValue;
        // 4- Life Threshold to transition to next phase
        LifeThresholdPhase = aiParams[1].IntValue;
    }
    protected override IEnumerator Start()
    {
        // Runs the action list through PhaseAIBehavior with the life threshold.
        yield return PhaseAIBehavior(ListActions, LifeThresholdPhase, false);
    }
    public override void BackstageInitialisation() //Backstage because the references are not yet loaded at firstinit
    {
        InitializeLavaBoard();
    }
    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
    }

    protected override IEnumerator Attack1()
    {
        m_enemy.Attack();
        yield return new WaitForSeconds(0.2f);
        SoundsManager.PlaySound("event:/SFX/Enemy/lavaTroll/SFX_LavaTroll_attack_ground_hit_01");
        yield return new WaitForSeconds(0.6f);
        BaseGameEvent.ShakeCameraBig();
        
        // Every case is set to Fractured and nobody is damaged; the cast expects each case to
        // carry a LavaCaseEffect.
        foreach (BoardCase boardCase in MainGameplay.Instance.Board.Cases)
        {
            (boardCase.CurrentEffectOnTile as LavaCaseEffect).SetState(LavaCaseState.Fractured, false);
        }
    }
    protected override IEnumerator Attack4Case(int index)
    {
        // index picks a four-case block; the point places the shadow and fireball, and the cases
        // are stored for CheckDamage.
        Vector3 targetPosition = MainGameplay.Instance.Board.Get4CasePoint(index);
        MainGameplay.Instance.Board.Get4CaseByPoint(ref m_targetCases, index);

        m_enemy.Attack();
        yield return new WaitForSeconds(0.2f);
        SoundsManager.PlaySound("event:/SFX/Enemy/lavaTroll/SFX_LavaTroll_attack_ground_hit_01");
        yield return new WaitForSeconds(0.6f);
        BaseGameEvent.ShakeCameraBig();
        SoundsManager.PlaySound("event:/SFX/Enemy/lavaTroll/SFX_LavaTroll_attack_rock_fall_01");
        // The shadow lives 0.25 s longer than the wait below, so it is still visible when the
        // fireball appears.
        CreateTarget(targetPosition, ResourcesFight.TargetBigShadow, DelayAfterShadow + 0.25f);

        yield return new WaitForSeconds(DelayAfterShadow);
        GameObject fireBall = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FallingFireball);
        fireBall.transform.position = targetPosition;

        yield return new WaitForSeconds(0.48f);
        BaseGameEvent.ShakeCameraBig();
        SoundsManager.PlaySound("event:/SFX/Enemy/lavaTroll/SFX_LavaTroll_attack_rock_crush_01");
        // Started on MainGameplay so the damage and the one-second stun run without holding up
        // this attack.
        MainGameplay.Instance.StartCoroutine(CheckDamage());

    }
    private IEnumerator CheckDamage()
    {
        m_heroesHit.Clear();

        foreach (BoardCase boardCase in m_targetCases)
        {
            // Cases without an effect are skipped.
            if (boardCase.CurrentEffectOnTile != null)
            {
                LavaCaseEffect caseEffect = boardCase.CurrentEffectOnTile as LavaCaseEffect;

                // Only Rock tiles crack; tiles already fractured or worse are left as they are.
                if (caseEffect.CurrentState == LavaCaseState.Rock)
                {
                    caseEffect.SetStateIfNotLava(LavaCaseState.Fractured);
                }
                
            }


            if (boardCase.CurrentItemOnTile != null)
            {
                // Items with a BlockableBoardItem survive the impact.
                if(boardCase.CurrentItemOnTile.GetComponent<BlockableBoardItem>() == null)
                {
                    UnityEngine.Object.Destroy(boardCase.CurrentItemOnTile.gameObject);
                }
                    
            }

            if (boardCase.CurrentGroup != null)
            {
                // Damage is applied and the group stunned only when CanDamage allows this amount.
                if(boardCase.CanDamage(GetDamage(Attack.AttackValue)))
                {
                    boardCase.DoDamage(GetDamage(Attack.AttackValue));
                    boardCase.CurrentGroup.StartStun();
                    m_heroesHit.Add(boardCase.CurrentGroup);
                }
            }
        }

        // Every group stunned by this impact recovers together after one second.
        yield return new WaitForSeconds(1f);

        foreach (HeroGroupView hero in m_heroesHit)
        {
            hero.StopStun();
        }
    }
}
