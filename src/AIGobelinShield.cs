/*
 * Shielded goblin that starts in a shield idle state, and AttackSpecial1 toggles the shield on and
 * off. Its around attack plays a jump sound, jumps back, waits 0.1 s and then throws a large stick
 * from the around-index. ThrowLargeStick and ShowArrowByAroundIndex are static, and AIGobelinSiege
 * calls the arrow helper directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinShield : BaseAI
{
	public AIAttackDefinition Attack;

	public AIGobelinShield(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
    }

	protected override bool CanAttackAroundFromTop()
	{
		return false;
	}

	public override void BeforeStart()
	{
		// BeforeStart and AttackSpecial1 keep the HasShield flag and the state name in step.
		this.m_enemy.SetState("Idle_shield");
		this.m_enemy.HasShield = true;
	}

	protected override IEnumerator AttackAround(int index)
	{
		SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_jump_01");
		yield return this.JumpBack();
		yield return new WaitForSeconds(0.1f);
		AIGobelinShield.ThrowLargeStick(index, Attack.BulletSpeed, GetDamage(Attack.AttackValue));
		yield break;
	}

	/// <summary>
	/// Uses the four groups of three around-indices to choose the travel direction, and spawns the
	/// stick a quarter unit back from the around-case. For example, index 4 gives direction (-1,0)
	/// and a spawn point 0.25 to the right. The arrow is shown unless showArrow is false.
	/// </summary>
	public static void ThrowLargeStick(int index, float bulletSpeed, int damage, bool showArrow = true)
	{
		if (showArrow)
		{
			AIGobelinShield.ShowArrowByAroundIndex(index);
		}
		BulletLargeStick bullet = InstanceCache<ResourcesManager>.Instance.Instantiate<BulletLargeStick>(ResourcesCollection.Fight, ResourcesFight.LargeStick);
		BaseAI.AddGameplayGameObject(bullet.gameObject);
		Vector2 direction = new Vector2();
		BoardCase boardCase = null;
		if (3 > index)
		{
			direction = new Vector2(0f, 1f);
			bullet.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
			bullet.Shadow.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
		}
		else if (6 > index)
		{
			direction = new Vector2(-1f, 0f);
		}
		else if (9 > index)
		{
			direction = new Vector2(0f, -1f);
			bullet.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
			bullet.Shadow.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
		}
		else
		{
			direction = new Vector2(1f, 0f);
		}
		boardCase = MainGameplay.Instance.Board.GetCaseAroundFromIndex(index);
		bullet.transform.position = boardCase.transform.position - new Vector3(direction.x, direction.y, 0f) * 0.25f;
		bullet.Direction = direction;
		bullet.Speed = bulletSpeed;
		bullet.Damage = damage;
	}

	public static void ShowArrowByAroundIndex(int index)
	{
		GameObject arrow = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetArrow);
		int finalCaseIndex = 0;
		BoardCase boardCase = null;
		// A zero-duration tween applied immediately sets alpha to 0, so the following fade-in
		// starts from fully transparent.
		LeanTween.alpha(arrow, 0f, 0f).updateNow();
		LeanTween.alpha(arrow, 1f, 0.25f);
		if (3 > index)
		{
			// Maps around-indices to board cases: 0,1,2 go to 0,3,6; 3,4,5 go to 6,7,8; 6,7,8 go
			// to 8,5,2 (for 6, (8-6)*2+(10-6)=8); and 9,10,11 go to 2,1,0.
			finalCaseIndex = index * 3;
			arrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
        }
		else if (6 > index)
		{
			finalCaseIndex = index + 3;
			arrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		}
		else if (9 > index)
		{
			finalCaseIndex = (8 - index) * 2 + (10 - index);
			arrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
		}
		else
		{
			finalCaseIndex = 11 - index;
			arrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
		}
		boardCase = MainGameplay.Instance.Board.Cases[finalCaseIndex];
		arrow.transform.position = boardCase.transform.position;
		// The arrow fades in over 0.25 s, starts fading out at 2.25 s and is destroyed at 2.5 s,
		// just as the fade-out ends.
		LeanTween.alpha(arrow, 0f, 0.25f).setDelay(2.25f);
		UnityEngine.Object.Destroy(arrow, 2.5f);
	}

	protected override IEnumerator AttackSpecial1()
	{
		// Toggles the flag, then picks the idle state that matches it.
		this.m_enemy.HasShield = !this.m_enemy.HasShield;
		if (this.m_enemy.HasShield)
		{
			this.m_enemy.SetState("Idle_shield");
		}
		else
		{
			this.m_enemy.SetState("Idle");
		}
		yield break;
	}
}
