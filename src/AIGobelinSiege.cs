/*
 * Siege goblin whose around attack shakes the camera hard, shows AIGobelinShield's warning arrow
 * for that index, and hands the large-stick throw to the base class using its own bullet resource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinSiege : BaseAI
{
	public AIAttackDefinition Attack;

	public AIGobelinSiege(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
    }

	protected override bool CanAttackAroundFromTop()
	{
		return false;
	}

	protected override IEnumerator AttackAround(int index)
	{
		BaseGameEvent.ShakeCameraBig(0.2f);
		AIGobelinShield.ShowArrowByAroundIndex(index);
		LargeStickAttack(index, Attack, Attack.BulletResource);
		yield break;
	}
}
