/*
 * Enemy AI with two attacks. The first is a row-wide ice wind that encases hero groups; the second
 * is a volley of 20 bullets that charge in place and are then released downward in a fan.
 * AttackAround chooses the row and starts Wind on MainGameplay. m_row holds the row of the wind in
 * progress, and Wind resets it to -1 when it finishes. The constructor overwrites the field
 * defaults with AIParams[0..3].FloatValue, so it reads four entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceElemental : BaseAI {
    public AIAttackDefinition Attack;
    public float SpreadMiddle = 0.1f;
    public float SpreadSides = 0.25f;
    public float BulletSpawnOffsetX = 0.1f;
    public float BulletSpawnOffsetY = 0.1f;
    /// <summary>
    /// Holds the bullets of the current volley so that all of them can be given a direction
    /// together after the charge.
    /// </summary>
    private List<Bullet> m_bulletsList = new List<Bullet>();
    public AIIceElemental(EnemyView enemy) : base(enemy)
    {
        var data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
        SpreadMiddle = data[0].FloatValue;
        SpreadSides = data[1].FloatValue;
        BulletSpawnOffsetX = data[2].FloatValue;
        BulletSpawnOffsetY = data[3].FloatValue;
    }

    private int m_row = -1;
    protected override IEnumerator AttackAround(int index)
    {
        // No wind is in progress here. Indices 9 or 5 give row 2, 10 or 4 give row 1, and 11 or 3
        // give row 0; any other index leaves m_row at -1.
        if (m_row < 0)
        {
            if (index == 9 || index == 5)
                m_row = 2;
            else if (index == 10 || index == 4)
                m_row = 1;
            else if (index == 11 || index == 3)
                m_row = 0;
        }
        else
        {
        

            bool didMatch = false;
            if (m_row != 2)
                if (index == 9 || index == 5)
                {
                    m_row = 2;
                    didMatch = true;
                }

            if (!didMatch && m_row != 1)
                if (index == 10 || index == 4)
                {
                    m_row = 1;
                    didMatch = true;
                }

            if (!didMatch && m_row != 0)
                if (index == 11 || index == 3)
                {
                    m_row = 0;
                    didMatch = true;
                }


            // Reached when index names the current row or no row at all. Random.Range excludes its
            // int maximum, so from row 1 the result is 0 or 2, and a second wind never repeats the
            // running row.
            if (!didMatch)
            {
                if (m_row == 0)
                    m_row = Random.Range(1, 3);
                else if (m_row == 1)
                {
                    if ( Random.Range(0,2) == 1)
                        m_row = 0;
                    else
                        m_row = 2;
                }
                else if (m_row == 2)
                    m_row = Random.Range(0, 2);
            }
        }
        MainGameplay.Instance.StartCoroutine(Wind(index, m_row));
        yield break;
    }

    IEnumerator Wind(int index, int row)
    {
        ActorViewStandAlone iceWind = ResourcesManager.Instance.Instantiate<ActorViewStandAlone>(ResourcesCollection.Fight, ResourcesFight.FX_IceWind);
        Vector3 scale = Vector3.one;
        BoardCase firstCase = MainGameplay.Instance.Board.GetCaseAt(1, row);
        bool inverse = false;
        iceWind.transform.position = firstCase.transform.position;
        // Indices above 8 mirror the effect and sweep columns 0 to 2; any other index sweeps from
        // 2 down to 0.
        if (index > 8)
        {
            scale = new Vector3(-1, 1, 1);
            iceWind.transform.localScale = scale;
            inverse = true;
        }

        SoundsManager.PlaySound( "event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_coldWind_attack_01");

        iceWind.PlayAction("Anticipation", false);
        yield return new WaitForSeconds(1.5f);
        iceWind.PlayAction("Blow", false);
        GameObject.Destroy(iceWind.gameObject, 1.12f);
        yield return new WaitForSeconds(0.2f);


        for (int i = 0; i < 3; i++)
        {
            BoardCase boardCase;
            if (inverse)
                boardCase = MainGameplay.Instance.Board.GetCaseAt(i, row);
            else
                 boardCase = MainGameplay.Instance.Board.GetCaseAt(2 - i, row);


            // Only groups that cannot avoid the attack and carry no group effect yet are encased,
            // one case every 0.2 s.
            if (boardCase.CurrentGroup != null && boardCase.CurrentGroup.CanAvoidAttack == false && boardCase.CurrentGroup.HasGroupEffect() == false)
            {
                IceBlockGroupEffect iceBlock = ResourcesManager.Instance.Instantiate<IceBlockGroupEffect>(ResourcesCollection.Fight, ResourcesFight.GroupIceBlock);
                iceBlock.Apply(boardCase.CurrentGroup);
                boardCase.CurrentGroup.LinkGroupEffect( (boardCase.CurrentGroup.CanAvoidAttack == false));
            }
            yield return new WaitForSeconds(0.2f);

        }
        m_row = -1;
        yield break;
    }


    protected override IEnumerator Attack1()
    {

        yield return CreateAndThrowBullet(SpreadSides);

    }
    protected override IEnumerator Attack2()
    {

        yield return CreateAndThrowBullet(SpreadMiddle);

    }

    IEnumerator CreateAndThrowBullet(float spread)
    {
        m_enemy.SetState("Attack");
        m_enemy.PlayAction("ChargeAttack", false);

        m_bulletsList.Clear();

        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < 20; i++)
        {
            m_bulletsList.Add(ResourcesManager.Instance.Instantiate<Bullet>(ResourcesCollection.Fight, Attack.BulletResource));
            m_bulletsList[i].Damage = Attack.Damage;
            m_bulletsList[i].Speed = Attack.BulletSpeed + Random.Range(-0.1f, 0.1f);
            m_bulletsList[i].SortingOffset = 100;
            m_bulletsList[i].Direction = Vector3.zero;
            // Each bullet hovers with a zero direction at a point jittered by
            // ±BulletSpawnOffsetX/Y around 0.45 above the enemy. Its speed varies by ±0.1. The 20
            // spawns at 0.05 s each take about 1 s.
            m_bulletsList[i].transform.position = m_enemy.transform.position + (new Vector3(Random.Range(-BulletSpawnOffsetX, BulletSpawnOffsetX), Random.Range(0.45f - BulletSpawnOffsetY, 0.45f + BulletSpawnOffsetY), 0));
            yield return new WaitForSeconds(0.05f);
        }
        m_enemy.PlayAction("ReleaseAttack", false);
        m_enemy.SetState("Idle");
        yield return new WaitForSeconds(m_enemy.GetActionDuration("ReleaseAttack") / 3);
        // The bullets are released a third of the way into ReleaseAttack. Each heads downward with
        // x drawn within ±spread; Attack1 passes SpreadSides and Attack2 passes SpreadMiddle.
        for (int i = 0; i < m_bulletsList.Count; i++)
            m_bulletsList[i].Direction = new Vector2(Random.Range(-spread, spread), -1);

    }
}
