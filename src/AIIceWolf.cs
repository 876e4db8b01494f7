/*
 * Controls an ice-wolf enemy that summons wolf cubs, which run straight down from the top of the
 * screen above board case 0, 3 or 6. The enemy's CurrentCell decides which of these cases are
 * used: cell 0 leaves out case 0, cell 1 leaves out case 3, and cell 2 leaves out case 6. Attack1
 * sends one cub above a random allowed case, Attack2 sends one above each allowed case, and
 * AttackAround sends one above a case fixed by the given index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceWolf : BaseAI
{
    public AIAttackDefinition Attack;
    private List<int> m_indexes = new List<int>();

    public AIIceWolf(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;
        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
    }

    protected override IEnumerator Start()
    {
        yield return PhaseAIBehavior(ListActions, 75, false);
    }

    protected override IEnumerator AnimationAttack1() 
    {
        m_enemy.PlayAction("Howling");
        yield return new WaitForSeconds(1.2f);
    }

    protected override IEnumerator Attack1() 
    {
        SummonWolfChild(GetFreeColumn(), Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        yield return new WaitForSeconds(1f);
    }

    protected override IEnumerator Attack2() 
    {
        if(m_enemy.CurrentCell == 0)
        {
            SummonWolfChild(3, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
            SummonWolfChild(6, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        }
        else if(m_enemy.CurrentCell == 1)
        {
            SummonWolfChild(0, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
            SummonWolfChild(6, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        }
        else if(m_enemy.CurrentCell == 2)
        {
            SummonWolfChild(0, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
            SummonWolfChild(3, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        }
        yield return new WaitForSeconds(1f);
    }

    protected override IEnumerator AttackAround(int index) 
    {
        // Index 8 maps to case 0, 7 to case 3 and 6 to case 6; any other index only logs an error
        // and summons nothing.
        if(index == 8)
        {
            SummonWolfChild(0, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        }
        else if(index == 7)
        {
            SummonWolfChild(3, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        }
        else if(index == 6)
        {
            SummonWolfChild(6, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
        }
        else
        {
            Debug.LogError("This AttackAround " + index + " is not supported, use 6 7 8");
        }
        yield break;
    }

    private void SummonWolfChild(int index, float bulletSpeed, int damage)
    {
        BulletWolfChild icyWolf3 = ResourcesManager.Instance.Instantiate<BulletWolfChild>(ResourcesCollection.Fight, ResourcesFight.WolfChild);
        Vector2 direction3 = new Vector2(0f,-1f);

        BoardCase boardCase = null;
        boardCase = MainGameplay.Instance.Board.Cases[index];
        // The cub spawns at the case's x and the y of the ScreenMax position, then travels
        // downward at the given speed with the given damage.
        icyWolf3.transform.position = new Vector3(boardCase.transform.position.x, MainGameplay.Instance.GetPosition("ScreenMax").y, 0);

        icyWolf3.Direction = direction3;
        icyWolf3.Speed = bulletSpeed;
        icyWolf3.Damage = damage;
    }

    private int GetFreeColumn()
    {
        m_indexes.Clear();
        // CurrentCell k leaves out case 3k; for example, cell 1 yields 0 or 6 at random.
        if(m_enemy.CurrentCell == 0)
        {
            m_indexes.Add(3);
            m_indexes.Add(6);
        }
        else if(m_enemy.CurrentCell == 1)
        {
            m_indexes.Add(0);
            m_indexes.Add(6);
        }
        else if(m_enemy.CurrentCell == 2)
        {
            m_indexes.Add(0);
            m_indexes.Add(3);
        }
        return m_indexes[UnityEngine.Random.Range(0,m_indexes.Count)];
    }
}
