/*
 * Drives an enemy that hides among twelve bushes ringed around the board and strikes from them.
 * The first scene setup in an event with no gameplay objects spawns one bush per around-index into
 * a static list. An attack at index i shakes bush i, scatters leaves and, 1.8 s later, launches a
 * projectile from that side. AttackSpecial1 flips Attackable each call, so successive calls
 * alternate between hiding and reappearing. The bush list is static, so every instance shares it,
 * and it is cleared only when a new set is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinAssassin : BaseAI
{
	public AIAttackDefinition Attack;
	/// <summary>
	/// Static and indexed by around-index in AttackAround, so InitializeSceneInternal must have
	/// filled it before any attack runs.
	/// </summary>
	private static List<GameObject> m_bushes = new List<GameObject>();

	public AIGobelinAssassin(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		// AIParams slot 0 carries the attack definition and slot 1 the action sequence.
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
	}

	protected override void InitializeSceneInternal()
	{
		// Bushes are registered as gameplay objects below, so after one spawn the count is at
		// least twelve; a second assassin in the same event then reuses the existing bushes
		// instead of adding more.
		if (1 > MainGameplay.Instance.CurrentEvent.GetGameplayObjects().Count)
		{
			m_bushes.Clear();
			// The twelve around-indices form four groups of three (0-2, 3-5, 6-8, 9-11), and the
			// ranges tested in GetPositionAroundFromIndex follow that grouping.
			for (int index = 0; index < 12; index++)
			{
				Vector3 positionAroundFromIndex = this.GetPositionAroundFromIndex(index);
				GameObject gameObject = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Bush);
				gameObject.transform.position = positionAroundFromIndex;
				m_bushes.Add(gameObject);
				MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
			}
		}
	}

	/// <summary>
	/// Picks a per-group vector and shifts the around-case position back by a quarter of it. For
	/// example, index 7 uses (0,-0.5), so the bush sits 0.125 above its case, while the projectile
	/// for that group later uses (0,-1).
	/// </summary>
	private Vector3 GetPositionAroundFromIndex(int index)
	{
		Vector2 vector = new Vector2();
		BoardCase boardCase = null;
		if (3 > index)
		{
			vector = new Vector2(0f, 1f);
		}
		else if (6 > index)
		{
			vector = new Vector2(-1f, 0f);
		}
		else if (9 > index)
		{
			vector = new Vector2(0f, -0.5f);
		}
		else
		{
			vector = new Vector2(1f, 0f);
		}
		boardCase = MainGameplay.Instance.Board.GetCaseAroundFromIndex(index);
		return boardCase.transform.position - new Vector3(vector.x, vector.y, 0f) * 0.25f;
	}

	/// <summary>
	/// Telegraphs from bush index with a jitter, leaves and a sound, then after 1.8 s spawns the
	/// projectile and a ground dash effect. The index groups match GetPositionAroundFromIndex and
	/// choose the travel direction, the sprite rotation and which axis of Cases[4] the ground
	/// effect is aligned to.
	/// </summary>
	protected override IEnumerator AttackAround(int index)
	{
		// m_bushes is indexed directly, so index must be below the number of spawned bushes.
		m_bushes[index].GetComponent<ActorView>().PlayAction("Jitter", false);
		this.CreateLeaves(m_bushes[index].transform.position);
		SoundsManager.PlaySound("event:/SFX/Enemy/gobelinNinja/SFX_GobelinAssassin_attack_slash_01", null);
		yield return new WaitForSeconds(1.8f);
		BulletAssassinAttack stick = InstanceCache<ResourcesManager>.Instance.Instantiate<BulletAssassinAttack>(ResourcesCollection.Fight, Attack.BulletResource);
		GameObject ground = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_DashGround);
		Vector2 direction = new Vector2();
		BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAroundFromIndex(index);
		ground.transform.position = boardCase.transform.position;
		if (3 > index)
		{
			direction = new Vector2(0f, 1f);
			stick.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
			ground.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
			// The ground effect keeps the around-case's x but takes the y of Cases[4]; the side
			// groups copy x instead.
			ground.transform.SetY(MainGameplay.Instance.Board.Cases[4].transform.position.y);
		}
		else if (6 > index)
		{
			direction = new Vector2(-1f, 0f);
			ground.transform.SetX(MainGameplay.Instance.Board.Cases[4].transform.position.x);
		}
		else if (9 > index)
		{
			direction = new Vector2(0f, -1f);
			stick.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
			ground.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
			ground.transform.SetY(MainGameplay.Instance.Board.Cases[4].transform.position.y);
		}
		else
		{
			// The last group turns the sprite by -180 degrees and mirrors the ground effect with a
			// negative x scale; the second group keeps the default rotation.
			stick.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, -180f);
			ground.transform.SetX(MainGameplay.Instance.Board.Cases[4].transform.position.x);
			ground.transform.localScale = new Vector3(-1f, 1f, 1f);
			direction = new Vector2(1f, 0f);
		}
		// The spawn point is a quarter unit back against the travel direction. For example,
		// direction (1,0) places it 0.25 to the left of the around-case.
		stick.transform.position = boardCase.transform.position - new Vector3(direction.x, direction.y, 0f) * 0.25f;
		stick.Direction = direction;
		stick.Speed = Attack.BulletSpeed;
		stick.Damage = GetDamage(Attack.AttackValue);
		yield break;
	}

	/// <summary>
	/// Chooses one of the three leaf variants at random to skip, so exactly two leaves spawn per
	/// call. Each leaf plays "Fall" plus its loop index and is destroyed after that animation's
	/// duration.
	/// </summary>
	public void CreateLeaves(Vector3 pos)
	{
		int leafType = UnityEngine.Random.Range(0, 3);
		for (int i = 0; i < 3; i++)
		{
			if (i != leafType)
			{
				ActorViewStandAlone leaf = InstanceCache<ResourcesManager>.Instance.Instantiate<ActorViewStandAlone>(ResourcesCollection.Fight, ResourcesFight.Leaf);
				// insideUnitCircle is a Vector2, so the jitter (at most 0.05) applies to x and y
				// only, and z comes entirely from pos added on the next line.
				leaf.transform.position = UnityEngine.Random.insideUnitCircle * 0.05f;
				leaf.transform.position += pos;
				leaf.PlayAction("Fall" + i, false);
				UnityEngine.Object.Destroy(leaf.gameObject, leaf.GetActionDuration("Fall" + i));
			}
		}
	}

	/// <summary>
	/// Hiding switches to Hidden, disables the shadow and spawns smoke after 0.2 s. Returning
	/// spawns smoke and plays the sound first, then after 0.2 s restores Attackable, the Idle state
	/// and the shadow.
	/// </summary>
	protected override IEnumerator AttackSpecial1()
	{
		if (this.m_enemy.Attackable == true)
		{
			// Inside this branch Attackable is true, so the negation sets it false; the matching
			// negation in the else branch sets it true.
			this.m_enemy.Attackable = !this.m_enemy.Attackable;
			this.m_enemy.SetState("Hidden");
			this.m_enemy.PlayAction("Hide", false);
			this.m_enemy.SpriteRendererShadow.enabled = false;
			yield return new WaitForSeconds(0.2f);
			GameObject go = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_BlackSmoke);
			go.transform.position = this.m_enemy.transform.position;
		}
		else
		{
			GameObject go = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_BlackSmoke);
			go.transform.position = this.m_enemy.transform.position;
			SoundsManager.PlaySound("event:/SFX/Enemy/gobelinNinja/SFX_GobelinAssassin_attack_comeback_01", null);
			yield return new WaitForSeconds(0.2f);
			this.m_enemy.Attackable = !this.m_enemy.Attackable;
			this.m_enemy.SetState("Idle");
			this.m_enemy.SpriteRendererShadow.enabled = true;
        }
	}
}
