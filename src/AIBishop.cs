/*
 * Drives a diving enemy that crosses the board along one of six diagonal lanes. BeforeStart must
 * run before AttackSpecial1 because it builds the lane tables from board positions.
 * m_casesByAttack holds the cases each lane crosses, m_posByAttack its anchor point, and
 * m_attackDir the two dive directions. AttackSpecial1 flies off, reappears behind the chosen lane,
 * marks its cases and dives. Meanwhile CheckDamage polls every frame for as long as the shared
 * m_attacking flag stays true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Pool;
using System;

public class AIBishop : BaseAI
{
    public AIAttackDefinition Attack;
    private List<Vector3> m_posByAttack = new List<Vector3>();
    private List<Vector3> m_attackDir = new List<Vector3>();
    /// <summary>
    /// Keys 0 to 5 match the entries of m_posByAttack. Lanes 0 to 2 dive along m_attackDir[0], and
    /// lanes 3 to 5 along m_attackDir[1].
    /// </summary>
    private Dictionary<int, List<int>> m_casesByAttack = new Dictionary<int, List<int>>();
    private bool m_attacking;
    private float m_caseDistance;

    public float DelayTargetMove = 1f;
    public float TargetLifeSpan = 1f;

    public AIBishop(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldData = enemy.Informations.AIParams;

        Attack = fieldData[0].AttackDefinition;
        ListActions = fieldData[1].ListSequenceActions;

        DelayTargetMove = fieldData[0].FloatValue;
        TargetLifeSpan = fieldData[1].FloatValue;
    }

    public override void BeforeStart()
    {
        m_startPosition = m_enemy.transform.position;

        m_casesByAttack.Add(0, new List<int>() { 5, 2, 1 });
        m_casesByAttack.Add(1, new List<int>() { 8, 5, 4, 1, 0 });
        m_casesByAttack.Add(2, new List<int>() { 8, 7, 4, 3, 0 });
        m_casesByAttack.Add(3, new List<int>() { 5, 8, 7 });
        m_casesByAttack.Add(4, new List<int>() { 2, 5, 4, 7, 6 });
        m_casesByAttack.Add(5, new List<int>() { 2, 1, 4, 3, 6 });

        // One case step is the vertical gap between cases 0 and 1. It sets the lane offsets and
        // the hit radius used in CheckDamage.
        m_caseDistance = MainGameplay.Instance.Board.Cases[1].transform.position.y - MainGameplay.Instance.Board.Cases[0].transform.position.y;
        Vector3 offset = new Vector3(m_caseDistance, m_caseDistance);

        m_posByAttack.Add(offset + MainGameplay.Instance.Board.GetInterCase(10));
        m_posByAttack.Add(offset + MainGameplay.Instance.Board.GetInterCase(11));
        m_posByAttack.Add(offset + MainGameplay.Instance.Board.GetInterCase(11) + new Vector3(m_caseDistance, 0));

        offset = new Vector3(-m_caseDistance, m_caseDistance);

        m_posByAttack.Add(offset + MainGameplay.Instance.Board.GetInterCase(11));
        m_posByAttack.Add(offset + MainGameplay.Instance.Board.GetInterCase(10));
        m_posByAttack.Add(offset + MainGameplay.Instance.Board.GetInterCase(10) + new Vector3(-m_caseDistance, 0));

        m_attackDir.Add(new Vector3(-1, -1));
        m_attackDir.Add(new Vector3(1, -1));
    }

    protected override IEnumerator AttackSpecial1()
    {
        m_enemy.SetState("AttackUpCycle");

        int index = UnityEngine.Random.Range(0, m_posByAttack.Count);
        int dirIndex = 0;

        // Lanes 0 to 2 use direction (-1,-1) and lanes 3 to 5 use (1,-1); the sprite is flipped to
        // match.
        if (index >= 3)
        {
            dirIndex = 1;
        }

        m_enemy.SpriteRenderer.transform.localScale = new Vector3(dirIndex == 0 ? -1 : 1, 1, 1);

        float timeToMove = 10f;

        m_enemy.Attackable = false;

        // Flies off opposite the dive direction, one unit on each axis. For that distance of root
        // 2, GetMoveTime gives 4 x BulletSpeed.
        Vector3 targetPostion = m_enemy.transform.position - m_attackDir[dirIndex];
        timeToMove = GetMoveTime(targetPostion);

        LeanTween.move(m_enemy.gameObject, targetPostion, timeToMove).setEaseInSine();

        yield return new WaitForSeconds(timeToMove + 0.2f);

        m_enemy.SetState("AttackDownCycle");
        m_enemy.SpriteRenderer.transform.localScale = new Vector3(dirIndex == 0 ? 1 : -1, 1, 1);

        // Reappears one diagonal step behind the lane anchor, so the dive passes through the
        // anchor.
        m_enemy.transform.position = m_posByAttack[index] - m_attackDir[dirIndex];

        foreach (int boardIndex in m_casesByAttack[index])
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[boardIndex].transform.position, ResourcesFight.TargetNaval, TargetLifeSpan);
        }

        yield return new WaitForSeconds(DelayTargetMove);

        m_attacking = true;

        targetPostion = m_posByAttack[index] + m_attackDir[dirIndex] * 1.5f;
        timeToMove = GetMoveTime(targetPostion);
        // The dive covers 2.5 diagonal steps, a squared distance of 12.5, so GetMoveTime gives
        // 156.25 x BulletSpeed. Dividing by 20 leaves about 7.8 x BulletSpeed.
        timeToMove = timeToMove / 20;

        LeanTween.move(m_enemy.gameObject, targetPostion, timeToMove).setEaseInSine();
        // Runs on MainGameplay and ends on its own once m_attacking is reset below.
        MainGameplay.Instance.StartCoroutine(CheckDamage(index));

        yield return new WaitForSeconds(timeToMove + 0.2f);

        m_attacking = false;

        m_enemy.SetState("Idle");

        yield return ReturnToStartPosition();

        m_enemy.Attackable = true;
    }

    protected override IEnumerator ReturnToStartPosition()
    {
        // Puts the sprite 2 units above the start point and drops it over 0.3 seconds, with a
        // camera shake on arrival.
        m_enemy.SpriteRenderer.transform.localPosition = new Vector3(0f, 2f, 0);
        m_enemy.transform.position = m_startPosition;
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0f, 0.3f).setEaseInSine();
        yield return new WaitForSeconds(0.3f);

        BaseGameEvent.ShakeCameraBig(0);
    }

    /// <summary>
    /// Move time grows with the fourth power of distance: the squared distance is squared again and
    /// scaled by BulletSpeed.
    /// </summary>
    private float GetMoveTime(Vector3 targetPosition)
    {
        float distsquare = (m_enemy.transform.position - targetPosition).sqrMagnitude;
        return distsquare * distsquare * Attack.BulletSpeed;
    }

    /// <summary>
    /// Each frame of the dive, damages every occupied lane case within one case step of the enemy
    /// whose group cannot avoid the attack. casesHit limits each case to a single hit per dive.
    /// </summary>
    private IEnumerator CheckDamage(int index)
    {
        List<BoardCase> casesHit = new List<BoardCase>();

        while (m_attacking)
        {
            foreach (int boardIndex in m_casesByAttack[index])
            {
                BoardCase boardCase = MainGameplay.Instance.Board.Cases[boardIndex];

                if (boardCase.CurrentGroup != null)
                {
                    if (casesHit.Contains(boardCase))
                    {
                        continue;
                    }

                    if ((boardCase.transform.position - m_enemy.transform.position).sqrMagnitude <= m_caseDistance * m_caseDistance && !boardCase.CurrentGroup.CanAvoidAttack)
                    {
                        boardCase.DoDamage(GetDamage(Attack.AttackValue));
                        casesHit.Add(boardCase);
                    }
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
