/*
 * Runs an ice-shark enemy that hides, then surfaces on one of four four-case areas of the board.
 * Attack4Case chooses the area and hides the shark and its snow trail. Attack1 blocks the area's
 * cases, moves the sprite there, deals damage and then unblocks the cases. ReturnToStartPosition
 * restores the sprite and resets the chosen area. Attack1 reads m_index and m_targetPosition,
 * which Attack4Case sets, so the two must run in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceShark : BaseAI
{
    public AIAttackDefinition Attack;
    private List<int> m_indexes = new List<int>();
    /// <summary>
    /// Area chosen by the last Attack4Case; -1 means there has been no dive since the last return.
    /// </summary>
    private int m_index = -1;
    private Vector3 m_targetPosition;
    /// <summary>
    /// Holds only the cases this AI blocked itself, so ResetBoardCases leaves cases blocked by
    /// anything else untouched.
    /// </summary>
    private List<BoardCase> m_casesBlocked = new List<BoardCase>();
    private BoardCase[] m_targetCases = new BoardCase[4];
    private ActorView m_snowTrail;

    public AIIceShark(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;
        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
    }

    public override void BeforeStart()
    {
        m_startPosition = m_enemy.transform.position;
        // The first linked actor is the snow trail, which is hidden and shown together with the
        // shark.
        m_snowTrail = m_enemy.ActorView.LinkedActorViews[0];
    }

    protected override IEnumerator Attack4Case(int index) 
    {
        // A second dive without returning first sinks the sprite a further 0.1 units.
        if(m_index != -1)
        {
            m_enemy.SpriteRenderer.transform.position = m_enemy.SpriteRenderer.transform.position + -Vector3.up * 0.1f;
        }

        // Asking for the area it already chose makes it pick a different one, so it never targets
        // the same area twice in a row.
        if(m_index == index)
        {
            m_index = GetNewIndex();
        }
        else
        {
            m_index = index;
        }

        m_enemy.PlayAction("Stare");
        m_enemy.Attackable = false;
        m_enemy.SetState("Hided");
        m_snowTrail.SetState("Hided");
        yield return new WaitForSeconds(0.52f);
        
        m_targetPosition = MainGameplay.Instance.Board.Get4CasePoint(m_index);
        CreateTarget(m_targetPosition, ResourcesFight.TargetSharkArea, 1f);
        yield return new WaitForSeconds(0.52f);
    }

    protected override IEnumerator Attack1() 
    {
        m_enemy.Attackable = false;
        // Fills m_targetCases with the four cases of the chosen area.
        MainGameplay.Instance.Board.Get4CaseByPoint(ref m_targetCases, m_index);
        BlockBoardCases();

        m_enemy.SpriteRenderer.transform.position = m_targetPosition;
        m_enemy.Attack();
        yield return new WaitForSeconds(0.18f);

        // Damage lands 0.18 s after the attack starts, and the cases stay blocked for 0.75 s more.
        CheckDamage();
        BaseGameEvent.ShakeCameraBig(0f);
        yield return new WaitForSeconds(0.75f);

        ResetBoardCases();
        yield return new WaitForSeconds(0.75f);
    }

    protected override IEnumerator ReturnToStartPosition() 
    {
        m_index = -1;
        m_enemy.SpriteRenderer.transform.position = m_startPosition;
        m_enemy.SetState("Idle");
        m_snowTrail.SetState("Idle");
        m_enemy.Attackable = true;
        yield break;
    }

    private void CheckDamage()
    {
        BoardCase boardCase;
        foreach (var item in m_targetCases)
        {
            if(item.CurrentItemOnTile != null)
            {
                // Items that are not blockable are destroyed, while blocks survive the hit.
                if(item.CurrentItemOnTile.GetComponent<BlockableBoardItem>() == null)
                {
                    GameObject.Destroy(item.CurrentItemOnTile.gameObject);
                }
            }

            if(item.CurrentGroup == null)
                continue;

            // A group that takes damage is thrown to a free case if one exists; otherwise it stays
            // where it is.
            if (item.CanDamage(GetDamage(Attack.AttackValue)))
            {
                item.DoDamage(GetDamage(Attack.AttackValue));
                boardCase = MainGameplay.Instance.Board.GetFreeCase();
                if (boardCase != null)
                    item.CurrentGroup.MoveFly(boardCase, 0.3f);
            }
        }
    }

    private void BlockBoardCases()
    {
        foreach (var item in m_targetCases)
        {
            if (item != null)
            {
                if (item.Blocked == false)
                {
                    item.Blocked = true;
                    m_casesBlocked.Add(item);   
                }
            }
        }
    }

    private void ResetBoardCases()
    {
        foreach (var item in m_casesBlocked)
        {
            item.Blocked = false;
        }
        m_casesBlocked.Clear();
    }

    /// <summary>
    /// Example: with m_index 2 the candidates are 0, 1 and 3, and one of them is picked at random.
    /// </summary>
    private int GetNewIndex()
    {
        m_indexes.Clear();
        for (int i = 0; i < 4; i++)
        {
            if(m_index != i)
                m_indexes.Add(i); 
        }
        return m_indexes[UnityEngine.Random.Range(0,m_indexes.Count)];
    }
}
