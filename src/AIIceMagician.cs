/*
 * Drives an ice-caster enemy whose case attack has two modes, switched by AttackSpecial2 and
 * AttackSpecial3 through the shared m_switchAttack flag. In block mode AttackCase warns a case,
 * then drops an ice block on it, pushes any hero group on it to a free case, and caps the blocks
 * at IceBlockMaxCount by destroying the oldest. In the other mode it marks the case, and a
 * separate coroutine on the enemy drops a cone bullet there one second later. AttackSpecial1 works
 * over two calls: the first marks two random hero groups and the second swaps their cases. Clean
 * destroys every ice block still tracked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceMagician : BaseAI
{
    public int IceBlockMaxCount;
    public float TargetBlockDelay;
    public AIAttackDefinition Attack;
    /// <summary>
    /// Ice blocks placed by this AI, oldest first; index 0 is the one destroyed when the cap is
    /// reached.
    /// </summary>
    private List<GameObject> iceBlocks = new List<GameObject>();
    /// <summary>
    /// Groups marked by the first AttackSpecial1 call; a non-null m_group1 means the next call
    /// performs the swap.
    /// </summary>
    private HeroGroupView m_group1;
    private HeroGroupView m_group2;
    /// <summary>
    /// True selects ice-block placement in AttackCase and false selects the delayed cone bullet; it
    /// starts false.
    /// </summary>
    private bool m_switchAttack;

    public AIIceMagician(EnemyView enemy) : base(enemy)
    {
        // AIParams is read by position, so it needs at least two entries: entry 0 gives the attack
        // and the block cap, and entry 1 gives the action list and the warning delay.
        List<FieldData> fieldDatas = enemy.Informations.AIParams;
        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
        IceBlockMaxCount = fieldDatas[0].IntValue;
        TargetBlockDelay = fieldDatas[1].FloatValue;
    }

    protected override IEnumerator AttackCase(int index) 
    {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];
        if(m_switchAttack)
        {
            if(boardCase.CurrentItemOnTile != null && boardCase.CurrentItemOnTile is BlockableBoardItem)
            {

                // Targeting one of its own blocks moves that block to the end of the list, so it
                // becomes the newest and is destroyed last. A block placed by anything else is
                // left alone, and in either case no new block is placed.
                if(iceBlocks.Contains(boardCase.CurrentItemOnTile.gameObject))
                {
                    iceBlocks.Remove(boardCase.CurrentItemOnTile.gameObject);
                    iceBlocks.Add(boardCase.CurrentItemOnTile.gameObject);
                }
                yield break;
            }

            GameObject iceBlock;
            // A slot is freed before placing. For example, with IceBlockMaxCount 3 and blocks [A,
            // B, C], A is destroyed and the list becomes [B, C] before the new block is added.
            if (iceBlocks.Count >= IceBlockMaxCount)
            {
                iceBlock = iceBlocks[0];
                iceBlocks.RemoveAt(0);
                GameObject.Destroy(iceBlock);
            }

            // The warning target lasts TargetBlockDelay, the same time the coroutine waits before
            // the block appears.
            CreateTarget(boardCase.transform.position, ResourcesFight.TargetBlue, TargetBlockDelay);
            yield return new WaitForSeconds(TargetBlockDelay);
            SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_icePick_spawn_01");

            iceBlock = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BlockableWorld2);
            iceBlock.transform.position = boardCase.transform.position;
            BaseGameEvent.ShakeCameraBig(0f);

            // A group standing on the case is flown to a free case so that it does not share the
            // tile with the new block.
            if (boardCase.CurrentGroup != null)
            {
                BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();
                boardCase.CurrentGroup.MoveFly(freeCase, 0.3f);
            }

            // Any other item already on the case is destroyed so that the block can take the tile.
            if (boardCase.CurrentItemOnTile != null)
            {
                GameObject.Destroy(boardCase.CurrentItemOnTile.gameObject);
            }

            iceBlock.GetComponent<BlockableBoardItem>().Initialize(boardCase, false);
            iceBlocks.Add(iceBlock);
        }
        else
        {
            Camera.main.GetComponent<CameraTools>().Shake(0.25f, 20f, 0.25f, new Vector2(0f,0f), 0.1f);
            yield return new WaitForSeconds(0.1f);
            Vector3 pos0 = GetPositionInBoard(index);
            CreateTarget(pos0, ResourcesFight.TargetAnimation, 1f);

            SoundsManager.PlaySound("event:/SFX/Enemy/iceMagician/SFX_IceMagician_attack_01");
            // This runs on the enemy and is not yielded, so AttackCase returns at once and the
            // bullet arrives after the one-second target animation ends.
            m_enemy.StartCoroutine(OnBulletDown(GameplayTools.GetCaseByIndex(index)));
        }
    }

    private IEnumerator OnBulletDown(BoardCase boardCase)
    {
        yield return new WaitForSeconds(1f);
        CreateBullet(boardCase);
    }

    protected override IEnumerator AttackSpecial2() 
    {
        m_switchAttack = false;
        yield break;
    }
    
    protected override IEnumerator AttackSpecial3() 
    {
        m_switchAttack = true;
        yield break;
    }

    protected override IEnumerator AttackSpecial1() 
    {
        // With fewer than two groups nothing happens, and a pending swap stays pending.
        if(MainGameplay.Instance.PlayerGroups.Count < 2)
            yield break;

        if(m_group1 == null)
        {
            SoundsManager.PlaySound("event:/SFX/Enemy/gobMage/SFX_GobelinMagician_attack_focus_01");
            GameObject groupAttach1 = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BubbleMagic);
            GameObject groupAttach2 = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BubbleMagic);
            // Working on a copy and removing the first pick ensures the two chosen groups are
            // different.
            List<HeroGroupView> heroesTemp = new List<HeroGroupView>(MainGameplay.Instance.PlayerGroups);
            int rn = UnityEngine.Random.Range(0,heroesTemp.Count);
            m_group1 = heroesTemp[rn];
            heroesTemp.RemoveAt(rn);
            rn = UnityEngine.Random.Range(0,heroesTemp.Count);
            m_group2 = heroesTemp[rn];
            m_group1.AttachedObject = groupAttach1;
            m_group2.AttachedObject = groupAttach2;
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(groupAttach1);
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(groupAttach2);
            yield break;
        }

        SoundsManager.PlaySound("event:/SFX/Enemy/gobMage/SFX_GobelinMagician_attack_swap_01");
        BoardCase boardCase1 = m_group1.GetCase();
        BoardCase boardCase2 = m_group2.GetCase();
        // Both groups leave their cases before either is placed, so each one takes the other's old
        // case.
        m_group1.ExitCase();
        m_group2.ExitCase();
        m_group1.SetCase(boardCase2);
        m_group2.SetCase(boardCase1);
        GameObject.Destroy(m_group1.AttachedObject);
        GameObject.Destroy(m_group2.AttachedObject);
        // Clearing both references makes the next call mark a new pair.
        m_group1 = null;
        m_group2 = null;
    }

    public override void Clean()
    {
        foreach (GameObject iceBlock in iceBlocks)
        {
            GameObject.Destroy(iceBlock);
        }
        iceBlocks.Clear();
    }

    protected override IEnumerator AnimationAttack1() 
    {
        m_enemy.Attack();
        yield return new WaitForSeconds(1f);
    }

    private void CreateBullet(BoardCase boardCase)
    {
        if (boardCase == null)
        {
            return;
        }
        // Spawns the cone bullet five units above the case and sends it down to that case, with
        // damage derived from the attack value.
        BulletAreaCase bulletAreaCase = ResourcesManager.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight, ResourcesFight.BulletCone);
        bulletAreaCase.isConeBullet = true;
        bulletAreaCase.Damage = GetDamage(Attack.AttackValue);
        bulletAreaCase.SetDestination(boardCase);
        bulletAreaCase.transform.position = boardCase.transform.position + new Vector3(0, 5, 0);
    }

    private Vector3 GetPositionInBoard(int index)
    {
        return MainGameplay.Instance.Board.Cases[index].transform.position;
    }
}
