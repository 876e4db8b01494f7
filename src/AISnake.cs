/*
 * Moves a snake enemy's head along a curve through chosen cases. BeforeStart splits the children
 * of Body into a head and body parts and gives each MagicBarrier the attack damage. AttackCase
 * appends case positions to m_casesPath. AnimationAttack1 adds start and return points to that
 * path, runs the head along a Catmull-Rom spline and then clears the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISnake : BaseAI
{
    public AIAttackDefinition Attack;

    private Transform m_head;
    private readonly List<Transform> m_bodyParts = new List<Transform>();

    private readonly List<Vector3> m_casesPath = new List<Vector3>();

    public AISnake(EnemyView enemy) : base(enemy)
    {
        var datas = enemy.Informations.AIParams;
        Attack = datas[0].AttackDefinition;
        ListActions = datas[1].ListSequenceActions;
    }

    public override void BeforeStart()
    {
        var body = m_enemy.ActorView.transform.Find("Body");
        for (var i = 0; i < body.childCount; i++)
        {
            // Child 0 becomes the head, and the later children are body parts in child order.
            if (i == 0) m_head = body.GetChild(i);
            else
            {
                m_bodyParts.Add(body.GetChild(i));
            }
        }

        m_head.GetComponent<MagicBarrier>().Damage = GetDamage(Attack.AttackValue);
        foreach (var part in m_bodyParts)
        {
            part.GetComponent<MagicBarrier>().Damage = GetDamage(Attack.AttackValue);
        }
    }

    protected override IEnumerator AttackCase(int index)
    {
        m_casesPath.Add(MainGameplay.Instance.Board.Cases[index].transform.position);
        yield break;
    }

    protected override IEnumerator AnimationAttack1()
    {
        // The path starts at the head's current position and ends at points 0.5 and 1.5 units left
        // of the enemy, then at the enemy itself.
        m_casesPath.Insert(0, m_head.transform.position);
        m_casesPath.Add(m_enemy.transform.position + new Vector3(-0.5f, 0f, 0f));
        m_casesPath.Add(m_enemy.transform.position + new Vector3(-1.5f, 0f, 0f));
        m_casesPath.Add(m_enemy.transform.position);
        var path = m_casesPath.ToArray();
        var m_percent = 0f;
        while (m_percent <= 1f)
        {
            m_head.transform.position = CatmullRomSpline.GetCatmullRomPosition(m_percent, path);
            // Example: BulletSpeed 5 adds 0.005 per frame, so the head needs about 201 frames to
            // pass 1.
            m_percent += 0.001f * Attack.BulletSpeed;
            yield return new WaitForEndOfFrame();
        }

        // Cleared so the next attack starts from an empty path; this routine moves only the head.
        m_casesPath.Clear();
    }
}
