/*
 * Runs its own fixed loop instead of an action list. After a start delay of 1 or 2 s, while alive
 * it picks a target, jumps toward it, waits JumpCD, attacks, throws a bullet straight down after
 * 0.3 s, and then waits a random whole number of seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinTriple : BaseAI
{
	public AIAttackDefinition Attack;
	public float JumpCD = 1.4f;
	public int AttackMinCD = 2;
	public int AttackMaxCD = 5;
	public int Damages = 1;

	public AIGobelinTriple(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		// AIParams slot 0 supplies both the attack definition and JumpCD, and slots 1 to 3 supply
		// the integer settings.
		JumpCD = aiParams[0].FloatValue;
		AttackMinCD = aiParams[1].IntValue;
		AttackMaxCD = aiParams[2].IntValue;
		Damages = aiParams[3].IntValue;
	}

	protected override IEnumerator Start()
	{
		// Integer Random.Range excludes its maximum, so this waits 1 or 2 seconds.
		yield return new WaitForSeconds((float)UnityEngine.Random.Range(1, 3));
		while (this.m_enemy.IsAlive)
		{
			this.m_target = this.GetTarget();
			yield return this.JumpToXTarget(0.25f);
			yield return new WaitForSeconds(JumpCD);
			this.m_enemy.Attack();
			yield return new WaitForSeconds(0.3f);
			ThrowBullet(ResourcesFight.Bullet, GetDamage(Attack.AttackValue), new Vector3(0, -1, 0), -0.2f);
			// The maximum is excluded, so the defaults of 2 and 5 give a wait of 2, 3 or 4
			// seconds.
			yield return new WaitForSeconds((float)UnityEngine.Random.Range(this.AttackMinCD, this.AttackMaxCD));
		}
		yield break;
	}
}
