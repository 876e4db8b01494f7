/*
 * Controls an ice-squid enemy whose main attack reaches into one board column with a tentacle. It
 * grabs the nearest hero group or item, destroys a grabbed item, and drops a grabbed group back on
 * the board before damaging it. Attack1 picks a random column and AttackCase uses the column of a
 * given case; both go through TentacleAttack, which sizes the tentacle from GetYClosestObject.
 * AttackSpecial1 spits ink that drifts and fades over InkLifeTime. BeforeStart must run before any
 * attack so the three tentacle animations are found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceSquid : BaseAI
{
    public AnimationCurve InkAlpha;
    public AnimationCurve InkMovement;
    public AIAttackDefinition Attack;
    public float InkLifeTime = 5f;
    public float TentacleWaitTime = 1f;

    private SpriteAnimation m_tentacleSmall;
    private SpriteAnimation m_tentacleMedium;
    private SpriteAnimation m_tentacleBig;

    public AIIceSquid(EnemyView enemy) : base(enemy)
    {
        // Needs at least three AIParams entries; entry 2 supplies the curve used for both ink
        // tweens.
        List<FieldData> fieldDatas = enemy.Informations.AIParams;
        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
        InkLifeTime = fieldDatas[0].FloatValue;
        TentacleWaitTime = fieldDatas[1].FloatValue;
        InkAlpha = fieldDatas[2].CurveValue;
        InkMovement = fieldDatas[2].CurveValue;
    }

    public override void BeforeStart()
    {
        // The tentacles are children of the sprite renderer's parent, looked up by name.
        m_tentacleSmall = m_enemy.SpriteRenderer.transform.parent.Find("TentacleSmall").GetComponentInChildren<SpriteAnimation>();
        m_tentacleMedium = m_enemy.SpriteRenderer.transform.parent.Find("TentacleMedium").GetComponentInChildren<SpriteAnimation>();
        m_tentacleBig = m_enemy.SpriteRenderer.transform.parent.Find("TentacleBig").GetComponentInChildren<SpriteAnimation>();
    }

    protected override IEnumerator Attack1()
    {
        // Integer Range excludes its upper bound, so the column is 0, 1 or 2.
        int rnd = UnityEngine.Random.Range(0, 3);
        yield return TentacleAttack(rnd);
    }

    protected override IEnumerator AttackCase(int index) 
    {
        yield return TentacleAttack(MainGameplay.Instance.Board.Cases[index].X);
    }

    protected IEnumerator TentacleAttack(int rnd)
    {
        // The enemy may be destroyed while this coroutine waits, so it is checked again after the
        // wind-up wait and before the final animation.
        if(m_enemy == null)
            yield break;
            
        BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(rnd, 0);
        HeroGroupView currentGroup = null;
        BaseBoardItem currentItem = null;

        SpriteAnimation currentTentacle = m_tentacleBig;
        // The row of the closest target sets the tentacle size: 2 picks the small one, 1 the
        // medium one, and 0 or -1 (nothing found) the big one.
        int y = GetYClosestObject(rnd);
        
        if (y == 2)
        {
            currentTentacle = m_tentacleSmall;
        } 
        else if (y == 1)
        {
            currentTentacle = m_tentacleMedium;
        }

        m_enemy.PlayAction("Attack");
        m_enemy.SetState("AttackCycle");
        SoundsManager.PlaySound("event:/SFX/Enemy/iceSquid/SFX_IceSquid_attack_01b");
        yield return new WaitForSeconds(TentacleWaitTime);
        if(m_enemy == null)
            yield break;
        currentTentacle.IsPlaying = false;
        currentTentacle.transform.parent.position = new Vector3(boardCase.transform.position.x, m_enemy.transform.position.y, 0);
        currentTentacle.transform.parent.gameObject.SetActive(true);
        currentTentacle.PlayOnce();
        yield return new WaitForSeconds(1.2f);

        SoundsManager.PlaySound("event:/SFX/Enemy/iceSquid/SFX_IceSquid_attack_01c");

        // If the column was empty at the start, row 0 is checked again, so a group that stepped
        // onto it during the wind-up is still grabbed.
        if (y == -1)
        {
            boardCase = MainGameplay.Instance.Board.GetCaseAt(rnd, 0);
            if(boardCase.CurrentGroup != null)
            {
                y = 0;
            }
        }
           
        if(y != -1)
        {
            boardCase = MainGameplay.Instance.Board.GetCaseAt(rnd, y);
            currentGroup = boardCase.CurrentGroup;
            currentItem = boardCase.CurrentItemOnTile;
            
            // A shield absorbs the grab and is destroyed; the group is then not taken, though an
            // item on the case can still be.
            if(boardCase.HasShield())
            {
                currentGroup = null;
                boardCase.DestroyShield();
            }
            
            // A group able to avoid attacks is skipped in the same way.
            if (currentGroup != null && currentGroup.CanAvoidAttack)
            {
                currentGroup = null;
            }
            
            if (currentGroup != null)
            {
                currentGroup.StartStun();
                // The grabbed group is stunned and pulled to just above the tentacle.
                currentGroup.MoveFly(currentTentacle.transform.parent.position + Vector3.up * 0.2f, 0.45f);
            }
            else if(currentItem != null)
            {
                currentItem.Move(currentTentacle.transform.parent.position + Vector3.up * 0.2f, 0.45f);
                currentItem.enabled = false;
            }
        }
        yield return new WaitForSeconds(0.15f);

        // After 0.15 s the grabbed group's bars are hidden, or the grabbed item is destroyed.
        if(y != -1)
        {
            if(currentGroup != null)
            {
                currentGroup.HideBars();
            }
            else if(currentItem != null)
            {
                GameObject.Destroy(currentItem.gameObject);
            }
        }

        yield return new WaitForSeconds(0.03f);
        if (currentGroup != null)
        {
            yield return new WaitForSeconds(0.3f);
            // With no free case left, the group goes back to the case it was grabbed from.
            BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();
            if (freeCase != null)
                boardCase = freeCase;
            currentGroup.MoveFly(boardCase, 0.1f);
            currentGroup.ShowRenderer();
            currentGroup.ShowBars();
            currentGroup.StopStun();
            // Waits frame by frame until the group stops moving, then deals area damage to it.
            while (currentGroup.IsMoving())
            {
                yield return new WaitForEndOfFrame();
            }
            currentGroup.AreaDamage(GetDamage(Attack.AttackValue), false, true);
        }
        
        yield return new WaitForSeconds(0.5f);
        // The tentacle is hidden 0.5 s later, whether or not anything was grabbed.
        currentTentacle.transform.parent.gameObject.SetActive(false);

        if(m_enemy != null)
        {
            m_enemy.PlayAction("AttackToStatic");
            m_enemy.SetState("Idle");
        }
    }

    protected override IEnumerator AttackSpecial1()
    {
        m_enemy.PlayAction("InkSpit");
        yield return new WaitForSeconds(0.4f);
        SoundsManager.PlaySound("event:/SFX/Enemy/iceSquid/SFX_IceSquid_attack_01a");

        GameObject inkOnScreen = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
        // The ink moves toward the position (0, -0.5, 0) and fades to transparent over
        // InkLifeTime, and it is destroyed at that same time.
        LeanTween.move(inkOnScreen, -Vector3.up * 0.5f, InkLifeTime).setEase(InkMovement);
        LeanTween.alpha(inkOnScreen, 0, InkLifeTime).setEase(InkAlpha);
        GameObject.Destroy(inkOnScreen, InkLifeTime);
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Scans the column from row 2 down to row 0 and returns the first row holding a group or a
    /// non-blockable item, so blockable items are skipped. When nothing is found, the loop ends
    /// with y at -1. Example: with row 2 empty and a group on row 1, it returns 1.
    /// </summary>
    private int GetYClosestObject(int caseX)
    {
        int y = 2;

        for (; y >= 0; y--)
        {
            BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(caseX, y);   
            if (boardCase.CurrentGroup != null)
            {
                return y;
            }
            if (boardCase.CurrentItemOnTile != null)
            {
                BlockableBoardItem blockableBoardItem = boardCase.CurrentItemOnTile.GetComponent<BlockableBoardItem>();
                if(blockableBoardItem == null)
                    return y;
            }   
        }
        return y;
    }
}
