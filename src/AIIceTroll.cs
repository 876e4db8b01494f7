/*
 * Controls an ice-troll enemy with two attacks. Attack4Case drops a big snowball on a four-case
 * area after a shadow warning. A separate coroutine on MainGameplay then damages the groups there
 * and stuns them for one second. AttackAround rolls a bullet down from above one of two areas,
 * chosen from the given index. CheckDamage reads m_targetCases, which Attack4Case fills first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceTroll : BaseAI
{
    public AIAttackDefinition Attack;
    public float DelayAfterShadow = 1.5f;
    public float DelayAfterAttackRolling = 0.2f;
    public float RollingBallLifetime = 0.2f;
    private BoardCase[] m_targetCases = new BoardCase[4];
    private List<HeroGroupView> m_heroesHit = new List<HeroGroupView>();

    public AIIceTroll(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;
        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
        DelayAfterShadow = fieldDatas[0].FloatValue;
        DelayAfterAttackRolling = fieldDatas[1].FloatValue;
        RollingBallLifetime = fieldDatas[2].FloatValue;
    }

    protected override IEnumerator Attack4Case(int index) 
    {
        Vector3 targetPosition = MainGameplay.Instance.Board.Get4CasePoint(index);
        // Filled here and read later by CheckDamage.
        MainGameplay.Instance.Board.Get4CaseByPoint(ref m_targetCases, index);

        m_enemy.Attack();
        yield return new WaitForSeconds(0.8f);
        BaseGameEvent.ShakeCameraBig(0f);
        SoundsManager.PlaySound("event:/SFX/Enemy/iceTroll/SFX_IceTroll_attack_iceBall_fall_01");

        // The shadow lasts 0.25 s longer than the wait, so it stays until the ball lands.
        CreateTarget(targetPosition, ResourcesFight.TargetBigShadow, DelayAfterShadow + 0.25f);
        yield return new WaitForSeconds(DelayAfterShadow);

        GameObject icePoint = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FallingBigSnowBall);
        icePoint.transform.position = targetPosition;
        yield return new WaitForSeconds(0.25f);
        SoundsManager.PlaySound("event:/SFX/Enemy/iceTroll/SFX_IceTroll_attack_iceBall_crash_01");
        BaseGameEvent.ShakeCameraBig(0f);
        LeanTween.alpha(icePoint.gameObject, 0f, 1f);
        GameObject.Destroy(icePoint.gameObject, 1f);
        // Started on MainGameplay and not yielded, so the one-second stun runs without holding up
        // this attack.
        MainGameplay.Instance.StartCoroutine(CheckDamage());        
    }

    protected override IEnumerator AttackAround(int index) 
    {
        // Indexes 0 and 8 map to area 0, indexes 2 and 6 map to area 1, and any other index maps
        // to either at random, since Range(0, 2) gives 0 or 1.
        if(index == 0 || index == 8)
        {
            index = 0;
        }
        else if(index == 2 || index == 6)
        {
            index = 1;
        }
        else
        {
            index = UnityEngine.Random.Range(0,2);
        }
        
        m_enemy.Attack();
        yield return new WaitForSeconds(0.8f);
        BaseGameEvent.ShakeCameraBig(0f);
        yield return new WaitForSeconds(DelayAfterAttackRolling);
        Vector3 targetPosition = MainGameplay.Instance.Board.Get4CasePoint(index);
        SoundsManager.PlaySound("event:/SFX/Enemy/iceTroll/SFX_IceTroll_attack_iceBall_roll_01");

        BulletLargeStick bullet = ResourcesManager.Instance.Instantiate<BulletLargeStick>(ResourcesCollection.Fight, Attack.BulletResource);
        bullet.Damage = GetDamage(Attack.AttackValue);
        bullet.Speed = Attack.BulletSpeed;
        bullet.SortingOffset = 100;
        bullet.Direction = new Vector2(0f, -1f);
        // Starts 1.75 units above the area point, moves down, and is destroyed after
        // RollingBallLifetime.
        bullet.transform.position = targetPosition +  new Vector3(0, 1.75f, 0);
        GameObject.Destroy(bullet.gameObject, RollingBallLifetime);
    }

    private IEnumerator CheckDamage()
    {
        // Cleared first so that only the groups hit by this fall are unstunned later.
        m_heroesHit.Clear();
        foreach (var item in m_targetCases)
        {
            if(item.CurrentItemOnTile != null)
            {
                // Non-blockable items in the area are destroyed, while blocks stay.
                if(item.CurrentItemOnTile.GetComponent<BlockableBoardItem>() == null)
                {
                    GameObject.Destroy(item.CurrentItemOnTile.gameObject);
                }
            }

            if (item.CurrentGroup == null)
                continue;

            // Each damaged group is stunned and recorded; after one second all recorded groups are
            // unstunned.
            if(item.CanDamage(GetDamage(Attack.AttackValue)))
            {
                item.DoDamage(GetDamage(Attack.AttackValue));
                item.CurrentGroup.StartStun();
                m_heroesHit.Add(item.CurrentGroup);
            }
        }
        yield return new WaitForSeconds(1f);
        foreach (var item in m_heroesHit)
        {
            item.StopStun();
        }
    }
}
