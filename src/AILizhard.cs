/*
 * Drives an enemy with three attacks: a rock drop, a downward splitting shot and a rock clear.
 * AttackSpecial1 launches RockFall on its own coroutine. RockFall drops a rock on a case with no
 * item after showing a target marker. It damages any hero group standing there and flies that
 * group to a free case. Every rock placed this way is kept in m_rocks until AttackSpecial2
 * destroys them all and empties the list.
 */
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;

public class AILizhard : BaseAI {
    public AttackType RockDamage;
    public AIAttackDefinition Attack;

    /// <summary>
    /// Shared between RockFall, which adds each placed rock, and AttackSpecial2, which destroys and
    /// clears them.
    /// </summary>
    private List<RockBoardItem> m_rocks = new List<RockBoardItem>();


    /// <summary>
    /// AIParams must hold at least two entries: entry 0 supplies the shot and the rock damage type,
    /// entry 1 the action sequence.
    /// </summary>
    public AILizhard(EnemyView enemy) : base(enemy) {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;

        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
        RockDamage = fieldDatas[0].AttackTypeValue;
    }

    protected override System.Collections.IEnumerator AttackSpecial1() {
        // Running on MainGameplay lets this attack return at once while the rock keeps falling
        // independently of this AI's sequence.
        MainGameplay.Instance.StartCoroutine(RockFall());
        yield break;
    }

    private System.Collections.IEnumerator RockFall() {
        BoardCase targetCase = MainGameplay.Instance.Board.GetNoItemCase();

        // With no item-free case on the board, nothing is spawned and no rock is recorded.
        if (targetCase == null) {
            yield break;
        }

        RockBoardItem rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, ResourcesFight.MoveableRock);

        rock.Initialize(targetCase, false);        

        m_rocks.Add(rock);

        // target
        CreateTarget(targetCase.transform.position, ResourcesFight.TargetAnimation, 1);

        yield return new WaitForSeconds(0.5f);

        // Unity's null comparison is also true for a destroyed object, so a rock removed during
        // the half-second wait is not shown.
        if (rock != null) {
            rock.Show();
        }

        yield return new WaitForSeconds(0.5f);

        // little camera shake
        BaseGameEvent.ShakeCameraLittle();

        // damage
        if (targetCase.CurrentGroup != null) {
            // The group is damaged first, then flung to a free case over 0.3 seconds so it does
            // not stay under the rock.
            targetCase.CurrentGroup.AreaDamage(GetDamage(RockDamage, false), false, true);

            BoardCase teleportCase = MainGameplay.Instance.Board.GetFreeCase();

            targetCase.CurrentGroup.MoveFly(teleportCase, 0.3f);
        }
    }

    protected override System.Collections.IEnumerator Attack1() {
        m_enemy.PlayAction("Attack");

        yield return new WaitForSeconds(0.5f);

        BulletSplit spike = ResourcesManager.Instance.Instantiate<BulletSplit>(ResourcesCollection.Fight, Attack.BulletResource);

        spike.BulletResource = Attack.BulletResource;
        // The bullet starts at the enemy and travels straight down in world space, splitting into
        // two.
        spike.SplitCount = 2;
        spike.Damage = GetDamage(Attack.AttackValue, false);
        spike.Direction = new Vector2(0, -1);

        spike.transform.position = m_enemy.transform.position;
    }

    protected override System.Collections.IEnumerator AttackSpecial2() {
        // The 0.48 s wait only happens when there are rocks. Clearing afterwards means a later
        // call does nothing until RockFall adds new ones.
        if (m_rocks.Count > 0) {
            yield return new WaitForSeconds(0.48f);

            foreach (RockBoardItem rock in m_rocks) {
                if (rock != null) {
                    rock.DestroyRock();
                }
            }

            m_rocks.Clear();
        }

        yield break;
    }
}
