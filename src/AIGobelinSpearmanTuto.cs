/*
 * Tutorial spearman. Start shows the avoid message, waits for it to end, then runs the default
 * action loop. Attack1 keeps at most one tutorial bullet referenced through m_bullet and skips the
 * throw while the tutorial is paused or the enemy is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinSpearmanTuto : BaseAI
{
	public AIAttackDefinition Attack;
	private BulletTutorial m_bullet;

	public AIGobelinSpearmanTuto(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
    }

	protected override IEnumerator Start()
	{
		TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_FIGHT_AVOID"), GuardExpression.Pointing, false);
		yield return TutorialManager.WaitEndOfMessage(1f);
		yield return base.DefaultAIBehavior(this.ListActions);
		yield break;
	}

	protected override IEnumerator Attack1()
	{
		// Skips the whole attack while an earlier bullet is still referenced, the tutorial is
		// paused or the enemy is gone.
		if (null != m_bullet || TutorialManager.IsGamePaused() || null == m_enemy)
		{
			yield break;
		}
		m_enemy.Attack();
		yield return new WaitForSeconds(0.6f);
		// Uses the tutorial-typed overload defined below, which can return null, so speed is set
		// only after a null check.
		m_bullet = ThrowBullet(GetDamage(Attack.AttackValue), new Vector3(0, -1, 0), -0.2f);
		if (null != m_bullet)
		{
			m_bullet.Speed = Attack.BulletSpeed;
		}
		yield break;
	}

	/// <summary>
	/// Spawns a BulletTutorial at the enemy position shifted by offsetY, and returns null without
	/// spawning when m_enemy is null.
	/// </summary>
	protected BulletTutorial ThrowBullet(int damage, Vector2 direction, float offsetY = -0.2f)
	{
		if (null == m_enemy)
		{
			return null;
		}
		BulletTutorial bullet = InstanceCache<ResourcesManager>.Instance.Instantiate<BulletTutorial>(ResourcesCollection.Fight, Attack.BulletResource);
		bullet.Damage = damage;
		bullet.Direction = direction;
		bullet.transform.position = m_enemy.transform.position + new Vector3(0f, offsetY, 0f);
		return bullet;
	}
}
