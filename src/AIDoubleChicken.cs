/*
 * Drives an enemy that marks cases, then fires three waves of bullets 0.1 seconds apart. Each wave
 * sends one bullet straight down. Depending on which of three cells the enemy stands in, it also
 * sends one or two angled bullets toward fixed board cases. The warnings are created at the start
 * of Attack1 and shown for DelayTargets seconds before the first wave. CreateTargets and the wave
 * loop each read m_enemy.CurrentCell at their own moment to choose the cases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIDoubleChicken : BaseAI
{
	/// <summary>
	/// Seconds between the warnings and the first wave; taken from aiParams[0].FloatValue.
	/// </summary>
	public float DelayTargets;
    /// <summary>
    /// Lifetime passed to each warning marker; taken from aiParams[1].FloatValue.
    /// </summary>
    public float TargetLife;
    public AIAttackDefinition Attack;

    public AIDoubleChicken(EnemyView enemy) :
        base(enemy)
    {
        // The constructor reads entries 0 and 1, so the enemy data must carry at least two
        // AIParams entries.
        var aiParams = enemy.Informations.AIParams;
        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
        DelayTargets = aiParams[0].FloatValue;
        TargetLife = aiParams[1].FloatValue;
    }

    protected override IEnumerator Attack1()
    {
        CreateTargets();
        yield return new WaitForSeconds(DelayTargets);

        // Three waves; the sorting offset i * 10 gives them 0, 10 and 20, so bullets of different
        // waves are not ordered alike.
        for (int i = 0; i < 3; ++i)
        {
            {
                GameObject bulletObject = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
                bulletObject.transform.position = m_enemy.transform.position;
                Bullet bullet = bulletObject.GetComponent<Bullet>();
                bullet.Damage = GetDamage(Attack.AttackValue);
                bullet.Speed = Attack.BulletSpeed;
                bullet.SortingOffset = i * 10;
                // The downward bullet uses the "Face" state, while the angled ones below use
                // "Side".
                bullet.Direction = new Vector3(0f, -1f);
                bullet.GetComponent<ActorViewStandAlone>().SetState("Face");
            }

            // From cell 0 or 2, one angled bullet heads toward case 5; from cell 1, two head
            // toward cases 2 and 8. Any other cell value gets only the downward bullet.
            if (m_enemy.CurrentCell == 0)
            {
                GameObject bulletObject = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
                bulletObject.transform.position = m_enemy.transform.position;
                Bullet bullet = bulletObject.GetComponent<Bullet>();
                bullet.Damage = GetDamage(Attack.AttackValue);
                bullet.Speed = Attack.BulletSpeed;
                bullet.SortingOffset = i * 10;
                // The direction is fixed at spawn, from the enemy to the case's center and
                // normalized, so the bullet keeps going past that case.
                bullet.Direction = (MainGameplay.Instance.Board.Cases[5].transform.position - bulletObject.transform.position).normalized;
                bullet.GetComponent<ActorViewStandAlone>().SetState("Side");
            }
            else if (m_enemy.CurrentCell == 1)
            {
                GameObject bulletObject = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
                bulletObject.transform.position = m_enemy.transform.position;
                Bullet bullet = bulletObject.GetComponent<Bullet>();
                bullet.Damage = GetDamage(Attack.AttackValue);
                bullet.Speed = Attack.BulletSpeed;
                bullet.SortingOffset = i * 10;
                bullet.Direction = (MainGameplay.Instance.Board.Cases[2].transform.position - bulletObject.transform.position).normalized;
                bullet.GetComponent<ActorViewStandAlone>().SetState("Side");

                GameObject bulletObject2 = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
                bulletObject2.transform.position = m_enemy.transform.position;
                Bullet bullet2 = bulletObject2.GetComponent<Bullet>();
                bullet2.Damage = GetDamage(Attack.AttackValue);
                bullet2.Speed = Attack.BulletSpeed;
                bullet2.SortingOffset = i * 10;
                bullet2.Direction = (MainGameplay.Instance.Board.Cases[8].transform.position - bulletObject2.transform.position).normalized;
                bullet2.GetComponent<ActorViewStandAlone>().SetState("Side");
            }
            else if (m_enemy.CurrentCell == 2)
            {
                GameObject bulletObject = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource);
                bulletObject.transform.position = m_enemy.transform.position;
                Bullet bullet = bulletObject.GetComponent<Bullet>();
                bullet.Damage = GetDamage(Attack.AttackValue);
                bullet.Speed = Attack.BulletSpeed;
                bullet.SortingOffset = i * 10;
                bullet.Direction = (MainGameplay.Instance.Board.Cases[5].transform.position - bulletObject.transform.position).normalized;
                bullet.GetComponent<ActorViewStandAlone>().SetState("Side");
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void CreateTargets()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Marks three cases through GetCaseAt, with the enemy's cell as the first argument and
            // 0 to 2 as the second.
            CreateTarget(MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, i).transform.position, ResourcesFight.TargetAnimation, TargetLife);
        }

        // Adds two more marks: cell 0 marks cases 5 and 7, cell 2 marks 5 and 1, and any other
        // cell value marks 2 and 8.
        if (m_enemy.CurrentCell == 0)
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[5].transform.position, ResourcesFight.TargetAnimation, TargetLife);
            CreateTarget(MainGameplay.Instance.Board.Cases[7].transform.position, ResourcesFight.TargetAnimation, TargetLife);
        }
        else if (m_enemy.CurrentCell == 2)
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[5].transform.position, ResourcesFight.TargetAnimation, TargetLife);
            CreateTarget(MainGameplay.Instance.Board.Cases[1].transform.position, ResourcesFight.TargetAnimation, TargetLife);
        }
        else
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[2].transform.position, ResourcesFight.TargetAnimation, TargetLife);
            CreateTarget(MainGameplay.Instance.Board.Cases[8].transform.position, ResourcesFight.TargetAnimation, TargetLife);
        }
    }
}
