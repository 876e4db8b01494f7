/*
 * Spearman whose Attack1 marks three board cases while it winds up, then throws one bullet
 * straight down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinSpearman : BaseAI
{
	public AIAttackDefinition Attack;

	public AIGobelinSpearman(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
    }

	protected override IEnumerator Attack1()
	{
		// Runs on MainGameplay in parallel, placing a mark every 0.2 s (at 0, 0.2 and 0.4 s),
		// while the throw itself comes after 0.4 s plus 0.6 s.
		MainGameplay.Instance.StartCoroutine(AttackTargets());
		yield return new WaitForSeconds(0.4f);
		this.m_enemy.Attack();
		yield return new WaitForSeconds(0.6f);
		Bullet bullet = ThrowBullet(Attack.BulletResource, GetDamage(Attack.AttackValue), new Vector3(0, -1, 0), -0.2f);
		bullet.Speed = (Attack.BulletSpeed);
	}

	private IEnumerator AttackTargets()
	{
		// Walks i from 2 down to 0, so the marks appear in that order along the enemy's cell.
		for (int i = 2; 0 <= i; i--)
		{
			this.CreateTarget(MainGameplay.Instance.Board.GetCaseAt(this.m_enemy.CurrentCell, i).transform.position, ResourcesFight.TargetAnimation, 1f);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
