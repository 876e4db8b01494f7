/*
 * Controls a jumping enemy that lands on a group of four board cases. Attack4Case picks an index
 * from 0 to 3, never the one it already occupies, and jumps there. On landing it blocks the four
 * cases, destroys loose items, and damages and displaces groups. ReturnToStartPosition jumps home
 * and resets the index, and each jump and Clean first release whatever cases this enemy had
 * blocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICursedBucket : BaseAI
{
    public AIAttackDefinition Attack;
    public float JumpTime = 2f;
    public float AirTime = 2f;
    /// <summary>
    /// Holds only the cases this enemy blocked itself, so releasing them leaves other blockers'
    /// cases alone.
    /// </summary>
    private List<BoardCase> m_casesBlocked = new List<BoardCase>();
    /// <summary>
    /// Filled by Get4CaseByPoint for the current jump; LockCases and CheckDamage walk all four
    /// entries.
    /// </summary>
    private BoardCase[] m_targetCases = new BoardCase[4];
    /// <summary>
    /// Set to -1 while the enemy is at home; no index equals it, so the first jump keeps the index
    /// it was given.
    /// </summary>
    private int m_currentIndex = -1;

    public AICursedBucket(EnemyView enemy) : base(enemy)
    {
        var fieldData = enemy.Informations.AIParams;
        this.Attack = fieldData[0].AttackDefinition;
        this.ListActions = fieldData[1].ListSequenceActions;

        JumpTime = fieldData[0].FloatValue;
        AirTime = fieldData[1].FloatValue;
    }

    public override void BackstageInitialisation()
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
        m_startPosition = m_enemy.transform.position;
    }

    protected override IEnumerator Attack4Case(int index)
    {
        // A jump to the block already occupied is replaced by a random other block; for example,
        // current 2 gives one of 0, 1 or 3.
        if (index == m_currentIndex)
            index = GetNewIndex();

        m_enemy.Attackable = false;
        Vector3 targetPosition = MainGameplay.Instance.Board.Get4CasePoint(index);
        targetPosition.y -= 0.2f;
        MainGameplay.Instance.Board.Get4CaseByPoint(ref m_targetCases, index);

        SoundsManager.PlaySound("event:/SFX/Enemy/cursedBucket/SFX_CursedBucket_attack_jump_01");

        yield return JumpTo(targetPosition, targetPosition + new Vector3(0, 0.16f, 0), true);

        // Stored after landing, so during the jump m_currentIndex still holds the previous block.
        m_currentIndex = index;
    }

    private int GetNewIndex()
    {
        var cases = new List<int>() { 0, 1, 2, 3 };
        cases.Remove(m_currentIndex);
        return cases[Random.Range(0, cases.Count)];
    }

    protected override IEnumerator ReturnToStartPosition()
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/cursedBucket/SFX_CursedBucket_attack_goBack_01");

        yield return JumpTo(m_startPosition, m_startPosition + new Vector3(0, 0.16f, 0), false);

        m_currentIndex = -1;
        m_enemy.Attackable = true;
    }

    private void CheckDamage()
    {
        foreach (var boardCase in m_targetCases)
        {
            // Items of type BlockableBoardItem survive the landing; any other item on a covered
            // case is destroyed.
            if (boardCase.CurrentItemOnTile != null && !(boardCase.CurrentItemOnTile is BlockableBoardItem))
            {
                GameObject.Destroy(boardCase.CurrentItemOnTile.gameObject);
            }

            // Groups that CanDamage rejects stay in place; the others are hit and flown to a free
            // case when one exists.
            if (boardCase.CurrentGroup != null && boardCase.CanDamage(GetDamage(Attack.AttackValue)))
            {
                boardCase.DoDamage(GetDamage(Attack.AttackValue));
                BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();
                if (freeCase != null)
                {
                    boardCase.CurrentGroup.MoveFly(freeCase, 0.3f);
                }
            }
        }
    }

    /// <summary>
    /// When onCases is true, the position tweens over JumpTime and the animation pauses from 0.3 s
    /// for AirTime. The impact then comes at JumpTime + AirTime, which is also how long the shadow
    /// stays. For example, with JumpTime 2 and AirTime 2, the tween ends at 2 s and the impact
    /// comes at 4 s. Without onCases the impact comes at JumpTime.
    /// </summary>
    protected IEnumerator JumpTo(Vector3 position, Vector3 targetPosition, bool onCases)
    {
        m_enemy.PlayAction("Attack", false);

        //Start FX
        var startFX = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BucketFXJump);
        startFX.transform.position = m_enemy.transform.position;

        // Releases the cases held since the last landing before the enemy leaves them.
        ResetBoardCases();
        LeanTween.moveX(m_enemy.gameObject, position.x, JumpTime).setEaseInOutCubic();
        LeanTween.moveY(m_enemy.gameObject, position.y, JumpTime).setEaseInOutCubic();

        float timeTarget = JumpTime;
        if (onCases)
            timeTarget += AirTime;

        CreateTarget(targetPosition, ResourcesFight.TargetBigShadow, timeTarget);

        yield return new WaitForSeconds(0.3f);
        if (onCases)
        {
            m_enemy.ActorView.PauseAction();
            yield return new WaitForSeconds(AirTime);
            m_enemy.ActorView.ResumeAction();
        }
        SoundsManager.PlaySound("event:/SFX/Enemy/cursedBucket/SFX_CursedBucket_attack_fall_01");
        yield return new WaitForSeconds(JumpTime - 0.3f);

        //End FX
        var endFX = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BucketFXHit);
        endFX.transform.position = targetPosition;
        BaseGameEvent.ShakeCameraBig();

        // The old list is dropped after being released, and only a landing on cases refills it, so
        // a jump home leaves nothing blocked.
        m_casesBlocked.Clear();
        if (onCases)
        {
            LockCases();
            CheckDamage();
        }
    }

    private void LockCases()
    {

        foreach (BoardCase boardCase in m_targetCases)
        {
            // Cases already blocked by something else are not claimed, so ResetBoardCases never
            // unblocks a case this enemy did not block.
            if (boardCase.Blocked)
                continue;

            boardCase.Blocked = true;
            m_casesBlocked.Add(boardCase);
        }
    }

    private void ResetBoardCases()
    {
        foreach (BoardCase boardCase in m_casesBlocked)
            boardCase.Blocked = false;
    }

    public override void Clean()
    {
        ResetBoardCases();
    }
}
