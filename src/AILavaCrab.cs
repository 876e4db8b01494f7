/*
 * Enemy AI for the lava board that sends a bullet along one of two preset paths and can shift
 * groups by one row. BeforeStart records world positions under the sprite's Path_0 and Path_1
 * children; Attack1 and Attack2 launch a path-following bullet on path 0 or 1 and mark a set of
 * cases. AttackSpecial1 and AttackSpecial2 push groups toward higher or lower Y, moving each only
 * into an existing, empty neighbour.
 */
using System.Collections.Generic;
using UnityEngine;

public class AILavaCrab : BaseAI
{
    public AIAttackDefinition Attack;

    /// <summary>
    /// One list per path, in child order, so index 0 is the bullet's spawn point.
    /// </summary>
    private List<Vector3>[] m_paths = new List<Vector3>[2];

    public AILavaCrab(EnemyView enemy) : base(enemy)
    {
        var aiParams = enemy.Informations.AIParams;

        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
    }

    public override void BackstageInitialisation()
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
        
        for(int i = 0; i < 2; ++i)
        {
            // Both children must exist: Transform.Find returns null otherwise and reading
            // childCount would throw.
            var parent = m_enemy.SpriteRenderer.transform.Find("Path_" + i.ToString());
            m_paths[i] = new List<Vector3>();
            for(int j = 0; j < parent.childCount; ++j)
            {
                m_paths[i].Add(parent.GetChild(j).transform.position);
            }
        }
    }

    protected override System.Collections.IEnumerator AttackSpecial1()
    {
        m_enemy.PlayAction("Inhale", false);
        yield return new WaitForSeconds(0.4f);
        for (int x = 0; x < 2; ++x)
        {
            // The --i plus i -= 2 gives a stride of 3, on the continue path too: x = 0 visits 7,
            // 4, 1 and x = 1 visits 6, 3, 0, so groups on 2, 5 and 8 are never moved.
            for (int i = 7 - x; i >= 0; --i)
            {
                BoardCase boardCase = MainGameplay.Instance.Board.Cases[i];
                if (boardCase.CurrentGroup == null)
                {
                    i -= 2;
                    continue;
                }

                BoardCase boardCaseTranslation = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y + 1);
                if (boardCaseTranslation != null && boardCaseTranslation.CurrentGroup == null)
                {
                    boardCase.CurrentGroup.SetCase(boardCaseTranslation);
                }
                i -= 2;
            }
        }
    }

    protected override System.Collections.IEnumerator AttackSpecial2()
    {
        m_enemy.PlayAction("Exhale", false);
        yield return new WaitForSeconds(0.4f);
        for (int x = 0; x < 2; ++x)
        {
            // Same stride of 3 upward: x = 0 visits 1, 4, 7 and x = 1 visits 2, 5, 8, so groups on
            // 0, 3 and 6 are never moved. After 7 or 8 the index passes 8 and the loop ends.
            for (int i = 1 + x; i < 9; ++i)
            {
                BoardCase boardCase = MainGameplay.Instance.Board.Cases[i];
                if (boardCase.CurrentGroup == null)
                {
                    i += 2;
                    continue;
                }

                BoardCase boardCaseTranslation = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y - 1);
                if (boardCaseTranslation != null && boardCaseTranslation.CurrentGroup == null)
                {
                    boardCase.CurrentGroup.SetCase(boardCaseTranslation);
                }

                i += 2;
            }
        }
    }

    /// <summary>
    /// Damage is computed once here from Attack.AttackValue; the bullet is not removed on hit and
    /// is removed at the end of its path.
    /// </summary>
    protected BulletFollowPath CreateBullet(Vector3 position)
    {
        BulletFollowPath bullet = ResourcesManager.Instance.Instantiate<BulletFollowPath>(ResourcesCollection.Fight, ResourcesFight.CrabBullet);
        bullet.Speed = Attack.BulletSpeed;
        bullet.transform.position = position;
        bullet.Damage = GetDamage(Attack.AttackValue, false);
        bullet.DestroyAtEnd = true;
        bullet.DestroyedOnHit = false;
        bullet.LifeTime = 99.0f;
        return bullet;
    }

    protected override System.Collections.IEnumerator Attack1()
    {
        yield return AttackRoutine(0);
    }

    protected override System.Collections.IEnumerator Attack2()
    {
        yield return AttackRoutine(1);
    }

    /// <summary>
    /// The bullet appears 1 s after the animation starts, between two sounds. CreateTargets runs on
    /// MainGameplay's runner, so this returns without waiting for the markers.
    /// </summary>
    private System.Collections.IEnumerator AttackRoutine(int index)
    {
        m_enemy.PlayAction("Attack", false);
        yield return new WaitForSeconds(0.8f);

        SoundsManager.PlaySound("event:/SFX/Enemy/lavaCrab/SFX_LavaCrab_attack_01");

        yield return new WaitForSeconds(0.2f);

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_whirlingThrow_01");

        var bullet = CreateBullet(m_paths[index][0]);
        bullet.Path = m_paths[index].ToArray();

        MainGameplay.Instance.StartCoroutine(CreateTargets(index));
    }

    /// <summary>
    /// Markers appear 0.2 s after the bullet on cases 1, 4 and 7, plus 2, 5 and 8 for path 0, or 0,
    /// 3 and 6 for path 1.
    /// </summary>
    private System.Collections.IEnumerator CreateTargets(int index)
    {
        yield return new WaitForSeconds(0.2f);

        CreateTarget(MainGameplay.Instance.Board.Cases[1].transform.position, ResourcesFight.TargetAnimation, 1.0f);
        CreateTarget(MainGameplay.Instance.Board.Cases[4].transform.position, ResourcesFight.TargetAnimation, 1.0f);
        CreateTarget(MainGameplay.Instance.Board.Cases[7].transform.position, ResourcesFight.TargetAnimation, 1.0f);

        if (index == 0)
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[2].transform.position, ResourcesFight.TargetAnimation, 1.0f);
            CreateTarget(MainGameplay.Instance.Board.Cases[5].transform.position, ResourcesFight.TargetAnimation, 1.0f);
            CreateTarget(MainGameplay.Instance.Board.Cases[8].transform.position, ResourcesFight.TargetAnimation, 1.0f);
        }
        else
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[0].transform.position, ResourcesFight.TargetAnimation, 1.0f);
            CreateTarget(MainGameplay.Instance.Board.Cases[3].transform.position, ResourcesFight.TargetAnimation, 1.0f);
            CreateTarget(MainGameplay.Instance.Board.Cases[6].transform.position, ResourcesFight.TargetAnimation, 1.0f);
        }
    }
}
