/*
 * Drives a large enemy's leap onto a four-case area of the board. Attack4Case fills m_targetCases
 * for the chosen area, jumps over a shadow marker and lands after CoyoteTime. On landing,
 * CheckDamage blocks, clears and damages those cases. ResetBoardCases later unblocks only the
 * cases CheckDamage itself blocked, which m_casesBlocked records between the two calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Pool;

public class AIBigRat : BaseAI
{
    public AIAttackDefinition Attack;

    public float JumpTime = 0.7f;
    public float CoyoteTime = 1.3f;
    public float FallTime = 0.15f;

    private List<BoardCase> m_casesBlocked = new List<BoardCase>();
    /// <summary>
    /// Reused across attacks and refilled in place by Get4CaseByPoint for the chosen area.
    /// </summary>
    private BoardCase[] m_targetCases = new BoardCase[4];

    /// <summary>
    /// Reads the tuning values by fixed position in AIParams; entries 0 and 1 each supply both an
    /// object and a float.
    /// </summary>
    public AIBigRat(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldData = enemy.Informations.AIParams;

        Attack = fieldData[0].AttackDefinition;
        ListActions = fieldData[1].ListSequenceActions;

        JumpTime = fieldData[0].FloatValue;
        CoyoteTime = fieldData[1].FloatValue;
        FallTime = fieldData[2].FloatValue;
    }

    protected override IEnumerator Attack4Case(int index)
    {
        // The enemy cannot be targeted from take-off until it is back at its start point.
        m_enemy.Attackable = false;

        Vector3 startPosition = m_enemy.transform.position;
        Vector3 targetPosition = MainGameplay.Instance.Board.Get4CasePoint(index);

        MainGameplay.Instance.Board.Get4CaseByPoint(ref m_targetCases, index);

        m_enemy.PlayAction("Jump", false);
        m_enemy.SetState("Coyote");
        SoundsManager.PlaySound("event:/SFX/Enemy/bigRat/SFX_BigRat_attack_jump_01");
        SoundsManager.PlaySound("event:/SFX/Enemy/bigRat/SFX_BigRat_attack_jump_bark_01");

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, targetPosition.y + 0.2f, JumpTime).setEaseOutCubic();
        LeanTween.moveX(m_enemy.gameObject, targetPosition.x, JumpTime).setEaseOutCubic();

        m_enemy.HideShadow(0.6f);

        // The shadow lasts CoyoteTime plus FallTime, ending as the landing damage is applied; with
        // 1.3 and 0.15 it shows for 1.45 seconds.
        CreateTarget(targetPosition, ResourcesFight.TargetBigShadow, CoyoteTime + FallTime);

        yield return new WaitForSeconds(CoyoteTime);

        m_enemy.PlayAction("Fall", false);
        m_enemy.SetState("Idle");

        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, targetPosition.y - 0.4f, FallTime).setEaseInCirc();

        BaseGameEvent.ShakeCameraBig(FallTime);

        SoundsManager.PlaySound("event:/SFX/Enemy/bigRat/SFX_BigRat_attack_land_01");
        SoundsManager.PlaySound("event:/SFX/Enemy/bigRat/SFX_BigRat_attack_land_bark_01");

        yield return new WaitForSeconds(FallTime);

        CheckDamage();

        yield return new WaitForSeconds(1f);

        // Cases stay blocked for one second after the landing damage before being released.
        ResetBoardCases();

        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, startPosition.y + 0.1f, 0.4f).setEaseOutCubic();
        LeanTween.moveX(m_enemy.gameObject, startPosition.x, 0.5f).setEaseOutCubic();
        yield return new WaitForSeconds(0.4f);

        m_enemy.ShowShadow(0.25f);

        // Drops the sprite back to its rest offset, with a short shake as the enemy lands at home.
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0f, 0.1f).setEaseInCubic();

        BaseGameEvent.ShakeCameraBig(0.1f);

        yield return new WaitForSeconds(0.1f);

        m_enemy.Attackable = true;
    }

    /// <summary>
    /// Blocks each target case that is not already blocked and destroys any item on it that is not
    /// a BlockableBoardItem. It damages an occupied case only when CanDamage allows it, then flings
    /// that group to a free case if one exists.
    /// </summary>
    private void CheckDamage()
    {
        m_casesBlocked.Clear();

        foreach (BoardCase boardCase in m_targetCases)
        {
            if (!boardCase.Blocked)
            {
                boardCase.Blocked = true;

                m_casesBlocked.Add(boardCase);
            }

            if (boardCase.CurrentItemOnTile != null && !(boardCase.CurrentItemOnTile is BlockableBoardItem))
            {
                GameObject.Destroy(boardCase.CurrentItemOnTile.gameObject);
            }

            if (boardCase.CurrentGroup != null && boardCase.CanDamage(GetDamage(Attack.AttackValue)))
            {
                boardCase.DoDamage(GetDamage(Attack.AttackValue));

                var freeCase = MainGameplay.Instance.Board.GetFreeCase();
                if (freeCase != null)
                {
                    boardCase.CurrentGroup.MoveFly(freeCase, 0.3f);
                }
            }
        }
    }

    /// <summary>
    /// Unblocks only the cases recorded here, so cases that were already blocked before the landing
    /// stay blocked.
    /// </summary>
    private void ResetBoardCases()
    {
        foreach (BoardCase boardCase in m_casesBlocked)
        {
            boardCase.Blocked = false;
        }
    }
}
