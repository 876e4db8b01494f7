/*
 * Runs a troll enemy that rolls a rock along a fixed route across the board, chosen by the enemy's
 * CurrentCell. Attack1 spawns a BulletFollowPath at the enemy and registers it with
 * AddGameplayGameObject. It then fills a nine-point array of case positions and assigns it to the
 * rock last. Each PathNTarget helper places two arrow markers at turning points of that array. The
 * markers are made by CreateArrowTarget, which shifts them by m_offset and destroys them after 2
 * seconds. m_offset is set only in InitializeSceneInternal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AITroll : BaseAI
{
    public AIAttackDefinition Attack;

    /// <summary>
    /// This small downward shift is added to every arrow marker. It stays zero until
    /// InitializeSceneInternal runs.
    /// </summary>
    private Vector3 m_offset;

    public AITroll(EnemyView enemy) : base(enemy)
    {
        List<FieldData> listData = enemy.Informations.AIParams;
        Attack = listData[0].AttackDefinition;
        ListActions = listData[1].ListSequenceActions;
    }

    protected override void InitializeSceneInternal()
    {
        m_offset = new Vector3(0f, -0.02f, 0f);
    }

    protected override IEnumerator Attack1()
    {
        BulletFollowPath rock = ResourcesManager.Instance.Instantiate<BulletFollowPath>(ResourcesCollection.Fight, Attack.BulletResource);
        rock.Speed = Attack.BulletSpeed;
        rock.Damage = GetDamage(Attack.AttackValue);
        rock.transform.position = m_enemy.transform.position;
        AddGameplayGameObject(rock.gameObject);
        // The nine points are the enemy position, six or seven case positions, and then one or two
        // points stepping 1 unit up in Y from the last case.
        Vector3[] path = new Vector3[9];
        // From cell 0 the rock runs through cases 2, 1 and 0, then 3 and 6, then 7 and 8, and
        // leaves one unit above case 8.
        if (m_enemy.CurrentCell == 0)
        {
            path[0] = m_enemy.transform.position;
            path[1] = MainGameplay.Instance.Board.Cases[2].transform.position;
            path[2] = MainGameplay.Instance.Board.Cases[1].transform.position;
            path[3] = MainGameplay.Instance.Board.Cases[0].transform.position;
            path[4] = MainGameplay.Instance.Board.Cases[3].transform.position;
            path[5] = MainGameplay.Instance.Board.Cases[6].transform.position;
            path[6] = MainGameplay.Instance.Board.Cases[7].transform.position;
            path[7] = MainGameplay.Instance.Board.Cases[8].transform.position;
            path[8] = path[7] + new Vector3(0f, 1f, 0f);
            Path0Target(path);
        }
        else if (m_enemy.CurrentCell == 1)
        {
            bool left = false;
            // A roll below 50 (half of 0 to 99) continues through cases 6, 7 and 8. Otherwise the
            // rock continues through 0, 1 and 2, and left is set.
            int rand = Random.Range(0, 100);
            path[0] = m_enemy.transform.position;
            path[1] = MainGameplay.Instance.Board.Cases[5].transform.position;
            path[2] = MainGameplay.Instance.Board.Cases[4].transform.position;
            path[3] = MainGameplay.Instance.Board.Cases[3].transform.position;
            if (rand < 50)
            {
                path[4] = MainGameplay.Instance.Board.Cases[6].transform.position;
                path[5] = MainGameplay.Instance.Board.Cases[7].transform.position;
                path[6] = MainGameplay.Instance.Board.Cases[8].transform.position;
            }
            else
            {
                left = true;
                path[4] = MainGameplay.Instance.Board.Cases[0].transform.position;
                path[5] = MainGameplay.Instance.Board.Cases[1].transform.position;
                path[6] = MainGameplay.Instance.Board.Cases[2].transform.position;
            }
            // This route uses only six cases, so two points are stacked above the last case to
            // fill the nine slots.
            path[7] = path[6] + new Vector3(0f, 1f, 0f);
            path[8] = path[7] + new Vector3(0f, 1f, 0f);
            Path1Target(path, left);
        }
        else if (m_enemy.CurrentCell == 2)
        {
            // This route mirrors cell 0: cases 8, 7 and 6, then 3 and 0, then 1 and 2.
            path[0] = m_enemy.transform.position;
            path[1] = MainGameplay.Instance.Board.Cases[8].transform.position;
            path[2] = MainGameplay.Instance.Board.Cases[7].transform.position;
            path[3] = MainGameplay.Instance.Board.Cases[6].transform.position;
            path[4] = MainGameplay.Instance.Board.Cases[3].transform.position;
            path[5] = MainGameplay.Instance.Board.Cases[0].transform.position;
            path[6] = MainGameplay.Instance.Board.Cases[1].transform.position;
            path[7] = MainGameplay.Instance.Board.Cases[2].transform.position;
            path[8] = path[7] + new Vector3(0f, 1f, 0f);
            Path2Target(path);
        }
        // If CurrentCell is none of 0, 1 or 2, no branch runs and every point keeps its default of
        // Vector3.zero.
        rock.Path = path;
        yield break;
    }

    private void Path0Target(Vector3[] path)
    {
        // The arrows sit at path[3] and path[5], where this route changes legs, and are rotated
        // 180 and -90 degrees about Z.
        Transform target = CreateArrowTarget(path[3]);
        target.localRotation = Quaternion.Euler(0, 0, 180);

        target = CreateArrowTarget(path[5]);
        target.localRotation = Quaternion.Euler(0, 0, -90);
    }

    private void Path1Target(Vector3[] path, bool left)
    {
        Transform target = CreateArrowTarget(path[3]);
        // The first arrow's rotation follows the random branch picked in Attack1. The second arrow
        // sits at path[4], one point earlier than in the other two helpers, because this route
        // turns sooner.
        target.localRotation = left ? Quaternion.Euler(0, 0, 00) : Quaternion.Euler(0, 0, 180);

        target = CreateArrowTarget(path[4]);
        target.localRotation = Quaternion.Euler(0, 0, -90);
    }

    private void Path2Target(Vector3[] path)
    {
        Transform target = CreateArrowTarget(path[3]);
        target.localRotation = Quaternion.Euler(0, 0, 0);

        target = CreateArrowTarget(path[5]);
        target.localRotation = Quaternion.Euler(0, 0, -90);
    }

    private Transform CreateArrowTarget(Vector3 pos)
    {
        Transform target = CreateTarget(ResourcesFight.TargetArrow).transform;
        target.position = pos + m_offset;
        // The marker removes itself after 2 seconds, whether or not the rock has passed.
        Object.Destroy(target.gameObject, 2f);
        return target;
    }
}
