/*
 * Drives an enemy that gathers four bubble bullets around itself, then launches them one by one at
 * the spot where a randomly chosen front hero stands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIEvilTree : BaseAI
{

    public AIAttackDefinition Attack;

    public AIEvilTree(EnemyView enemy) :
        base(enemy)
    {
       var aiParams = enemy.Informations.AIParams;
        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
    }

    protected override IEnumerator Attack1()
    {
        // Bullets are spawned disabled and kept here, so they hover until launch.
        List<Bullet> bullets = new List<Bullet>();
        // Two bursts of two bullets. With the waits, launching starts about 1.54 seconds in: 2 ×
        // (0.05 + 0.01 + 0.01 + 0.2) + 1.
        for (int j = 0; j < 2; ++j)
        {
            yield return new WaitForSeconds(0.05f);
            for (int i = 0; i < 2; ++i)
            {
                GameObject bulletGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BubbleBullet);
                // Jitters each spawn point up to 0.1 to either side, and from 0.1 below to 0.2
                // above the enemy.
                float x = UnityEngine.Random.Range(-0.1f, 0.1f);
                float y = UnityEngine.Random.Range(-0.1f, 0.2f);
                bulletGo.transform.position = m_enemy.transform.position + new Vector3(x, y);
                Bullet bullet = bulletGo.GetComponent<Bullet>();
                bullet.enabled = false;
                bullets.Add(bullet);
                // Damage comes from Attack, but the prefab is always BubbleBullet rather than
                // Attack.BulletResource.
                bullet.Damage = GetDamage(Attack.AttackValue);
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(1f);

        HeroView hero = MainGameplay.Instance.GetRandomPlayerUnitFront();
        // The position is read once, so every bullet aims where the hero stood at this moment.
        Vector3 destination = hero.transform.position;
        foreach (Bullet bullet in bullets)
        {
            // Skips bullets destroyed during the waits.
            if (bullet == null)
            {
                continue;
            }
            Vector3 direction = destination - bullet.transform.position;
            // A bullet exactly on the destination has no direction to normalize, so it is sent
            // straight down instead.
            if (direction.magnitude <= 0f)
            {
                direction = new Vector3(0f, -1f);
            }
            else
            {
                direction.Normalize();
            }
            bullet.Direction = direction;
            bullet.enabled = true;
            yield return new WaitForSeconds(0.2f);
        }
    }

}
