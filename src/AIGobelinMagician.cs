/*
 * Implements three attacks: a spline bullet lobbed onto a board case, a magic barrier placed at an
 * inter-case point, and a two-step swap of hero groups. The swap keeps its state across calls in
 * m_group1 and m_group2. The first AttackSpecial1 picks two distinct groups at random and attaches
 * a bubble effect to each; the next call exchanges their cases, destroys the bubbles and clears
 * both fields, so the cycle restarts. With fewer than two player groups the special does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinMagician : BaseAI
{
	public AIAttackDefinition Attack;
	/// <summary>
	/// Both fields are non-null only between the marking call and the swapping call of
	/// AttackSpecial1.
	/// </summary>
	private HeroGroupView m_group1;
	private HeroGroupView m_group2;

	public AIGobelinMagician(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
    }

	protected override IEnumerator AttackCase(int index)
	{
		BoardCase destination = MainGameplay.Instance.Board.Cases[index];
		BulletSpline bullet = InstanceCache<ResourcesManager>.Instance.Instantiate<BulletSpline>(ResourcesCollection.Fight, Attack.BulletResource);
		bullet.Speed = Attack.BulletSpeed;
		bullet.Damage = GetDamage(Attack.AttackValue);
		bullet.transform.position = m_enemy.transform.position;
		bullet.Rotate = true;
        AddGameplayGameObject(bullet.gameObject);
		// Gives a value from 0 to 3, which is used only for indices 3-5.
		int random = UnityEngine.Random.Range(0, 4);
		Vector3[] poses = new Vector3[4];
		// Decides which side the curve bows toward. Indices 6-8 always take the positive-x side,
		// indices 3-5 take it when random is 0 or 1 (half the time), and every other index takes
		// the negative-x side.
		bool side1 = 8 == index || 7 == index || 6 == index;
		if (5 == index || 4 == index || 3 == index) {
			side1 = (1 >= random);
		}
		// Control points are the start, a point 0.45 up and 0.45 sideways from the enemy, a point
		// 0.45 sideways and 0.125 above the destination, and the destination itself. For example,
		// on side1 the third point is destination + (0.45, 0.125).
		if (side1) {
			poses[0] = m_enemy.transform.position;
			poses[1] = m_enemy.transform.position + new Vector3(0.45f, 0.45f);
			poses[2] = destination.transform.position + new Vector3(0.45f, 0.125f);
		} else {
			poses[0] = m_enemy.transform.position;
			poses[1] = m_enemy.transform.position + new Vector3(-0.45f, 0.45f);
			poses[2] = destination.transform.position + new Vector3(-0.45f, 0.125f);
		}
		poses[3] = destination.transform.position;
		bullet.Initialize(poses);
		this.CreateTarget(destination.transform.position, ResourcesFight.TargetAnimation, 2f);
		yield break;
	}

	protected override IEnumerator AttackSpecial1()
	{
		if (2 > MainGameplay.Instance.PlayerGroups.Count)
		{
			yield break;
		}
		if (null == m_group1)
		{
			SoundsManager.PlaySound("event:/SFX/Enemy/gobMage/SFX_GobelinMagician_attack_focus_01");
			GameObject sellectionEffect1 = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BubbleMagic);
			GameObject sellectionEffect2 = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BubbleMagic);
			// Works on a copy so that removing the first pick leaves PlayerGroups untouched; the
			// removal guarantees the second pick is a different group.
			List<HeroGroupView> list = new List<HeroGroupView>(MainGameplay.Instance.PlayerGroups);
			int index = UnityEngine.Random.Range(0, list.Count);
			this.m_group1 = list[index];
			list.RemoveAt(index);
			index = UnityEngine.Random.Range(0, list.Count);
			this.m_group2 = list[index];
			this.m_group1.AttachedObject = sellectionEffect1;
			this.m_group2.AttachedObject = sellectionEffect2;
			MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(sellectionEffect1);
			MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(sellectionEffect2);
        }
		else
		{
			SoundsManager.PlaySound("event:/SFX/Enemy/gobMage/SFX_GobelinMagician_attack_swap_01");
			// Both cases are read before either ExitCase, so each group can then be placed on the
			// other's former case.
			BoardCase case1 = this.m_group1.GetCase();
			BoardCase case2 = this.m_group2.GetCase();
			this.m_group1.ExitCase();
			this.m_group2.ExitCase();
			this.m_group1.SetCase(case2);
			this.m_group2.SetCase(case1);
			UnityEngine.Object.Destroy(this.m_group1.AttachedObject);
			UnityEngine.Object.Destroy(this.m_group2.AttachedObject);
			this.m_group1 = null;
			this.m_group2 = null;
		}
	}

	protected override IEnumerator AttackInterCase(int index)
	{
		Vector3 position = MainGameplay.Instance.Board.GetInterCase(index);
		GameObject shield = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.MagicBarrier);
		shield.transform.position = position;
		MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(shield);
		yield break;
	}

	protected override IEnumerator AnimationAttack1()
	{
		// Starts the enemy's attack animation and holds the action sequence for one second.
		this.m_enemy.Attack();
		yield return new WaitForSeconds(1f);
		yield break;
	}
}
