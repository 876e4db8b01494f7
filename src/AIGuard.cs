/*
 * Enemy AI with a single downward shot and a special sweep that damages and knocks back hero
 * groups on cases 2, 5 and 8. The special only acts when the enemy is on cell 1 and
 * HasHeroInRow(2) is true. Otherwise it ends without doing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGuard : BaseAI {

    public AIAttackDefinition Attack;
    public AIGuard(EnemyView enemy) : base(enemy)
    {
        var data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }

    protected override IEnumerator Attack1()
    {
        m_enemy.Attack();
        yield return new WaitForSeconds(0.6f);

        // The bullet's speed is applied after ThrowBullet returns the spawned bullet, 0.6 s into
        // the attack animation.
        Bullet bullet = ThrowBullet(Attack.BulletResource, GetDamage(Attack.AttackValue), new Vector3(0,-1,0),-0.2f);
 
        bullet.Speed = Attack.BulletSpeed;
    }
    protected override IEnumerator AttackSpecial1()
    {
        if (m_enemy.CurrentCell != 1)
            yield break;

        if (HasHeroInRow(2)){
            m_enemy.Attack();
            yield return new WaitForSeconds(0.6f);
            GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.AttackWarrior);
            go.transform.position = MainGameplay.Instance.Board.Cases[5].transform.position;
            // Visits cases 2, 5 and 8. Each occupied case takes damage, and its group is flown
            // over 0.3 s to case i-2; if that is taken it goes to i-1, and if that is also taken
            // it goes to any free case. From case 5 the order is 3, then 4, then GetFreeCase.
            for (int i = 2; i <= 8; i = i + 3)
            {
                BoardCase tempCase = MainGameplay.Instance.Board.Cases[i];
                if (tempCase.CurrentGroup != null)
                {
                    tempCase.CurrentGroup.AreaDamage(GetDamage(Attack.AttackValue), false, true);
                    BoardCase nextCase = MainGameplay.Instance.Board.Cases[i - 2];

                    if (nextCase.CurrentGroup != null)
                    { 
                        nextCase = MainGameplay.Instance.Board.Cases[i - 1];
                        if (nextCase.CurrentGroup != null)
                            nextCase = MainGameplay.Instance.Board.GetFreeCase();
                    }
                    

                    tempCase.CurrentGroup.MoveFly(nextCase, 0.3f);
                }
            }
        }
        yield break;
    }
}
