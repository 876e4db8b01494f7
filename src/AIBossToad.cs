/*
 * Runs a toad boss on a board of cases through coroutine attack hooks that it overrides from
 * BaseAI. The constructor reads its settings from the enemy's AIParams list. BeforeStart caches
 * the three tongue objects and the self-damage value, so it must run before AttackSpecial1. Start
 * hands the action sequence to PhaseAIBehavior. Each attack picks targets on the board, moves hero
 * groups or items with tweens and waits, then applies damage once they land. Phase 2 pauses the
 * fight, starts endless rain and fades in a water overlay, while m_waterLilyCreated makes
 * AttackSpecial2 alternate between placing and clearing lilies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIBossToad : BaseAI
{
	/// <summary>
	/// The constructor overwrites this initializer with args[0].IntValue; BeforeStart passes the
	/// value with 10 to GetLifePercentage.
	/// </summary>
	[Range(0, 100)] public int DamageBombOnBoss = 500;

	public AttackType BubbleDamage;
	public AttackType OnHeroBombDamage;
	public AIAttackDefinition Attack;

	/// <summary>
	/// The list is indexed up to 2, so it needs at least three entries or the indexing throws;
	/// args[0] and args[1] each supply two different settings.
	/// </summary>
	public AIBossToad(EnemyView enemy) : base(enemy)
	{
		List<FieldData> args = enemy.Informations.AIParams;

		Attack = args[0].AttackDefinition;
		ListActions = args[1].ListSequenceActions;

		DamageBombOnBoss = args[0].IntValue;
		BubbleDamage = args[1].AttackTypeValue;
		OnHeroBombDamage = args[2].AttackTypeValue;
	}

	GameObject m_tongueSmall;
	GameObject m_tongueMedium;
	GameObject m_tongueBig;

	/// <summary>
	/// Damage the boss deals to itself on each of the 10 explosion ticks after swallowing a bomb,
	/// so the total is ten times this value.
	/// </summary>
	int m_damageOnBomb;

	/// <summary>
	/// Starts false, so the first AttackSpecial2 creates lilies and the next removes them.
	/// </summary>
	bool m_waterLilyCreated;

	/// <summary>
	/// Every 0.2 s it spawns 6 drops and 30 rain objects at random screen positions, about 180
	/// objects a second, until m_enemy becomes null; nothing here destroys them.
	/// </summary>
	IEnumerator RainEnumerator()
	{
		while (m_enemy != null)
		{
			for (int i = 0; i < 6; i++)
			{
				Vector3 position = MainGameplay.Instance.GetRandomPositionScreen();
				GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.RainDrop);
				go.transform.position = position;
			}

			for (int i = 0; i < 30; i++)
			{
				Vector3 position = MainGameplay.Instance.GetRandomPositionScreen();
				GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Rain);
				go.transform.position = position;
			}

			yield return new WaitForSeconds(0.2f);
		}
	}

	public override void BeforeStart()
	{
		m_tongueSmall = m_enemy.SpriteRenderer.gameObject.transform.Find("TongueSmall").gameObject;
		m_tongueMedium = m_enemy.SpriteRenderer.gameObject.transform.Find("TongueMedium").gameObject;
		m_tongueBig = m_enemy.SpriteRenderer.gameObject.transform.Find("TongueBig").gameObject;

		// Computed once here, so later changes to DamageBombOnBoss have no effect.
		m_damageOnBomb = GetLifePercentage(DamageBombOnBoss, 10);
	}

	protected override IEnumerator Start()
	{
		yield return PhaseAIBehavior(ListActions, 50, true);
	}

	protected override IEnumerator Phase2Enumerator()
	{
		MainGameplay.Instance.PauseFight();
		// Runs on MainGameplay's coroutine host, so the rain outlives this method.
		MainGameplay.Instance.StartCoroutine(RainEnumerator());

		GameObject warningGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Phase2);
		// The warning stays up for 2 s, then the overlay fades to 0.6 alpha over 3 s; the fight
		// resumes only after both waits, 5 s in all.
		yield return new WaitForSeconds(2);
		Object.Destroy(warningGo);

		GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.WaterBoss);
		LeanTween.alpha(go, 0.6f, 3);
		MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(go);

		yield return new WaitForSeconds(3);
		MainGameplay.Instance.ResumeFight();
	}

	/// <summary>
	/// Places four lilies, preferring a free case and falling back to a case with no item; each
	/// lily is registered with the current event and faded in over 0.5 s.
	/// </summary>
	IEnumerator CreateWaterLily()
	{
		SoundsManager.PlaySound("event:/SFX/Enemy/bossToad/SFX_BossToad_attack_02_01");

		for (int i = 0; i < 4; i++)
		{
			BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();

			if (freeCase == null)
			{
				freeCase = MainGameplay.Instance.Board.GetNoItemCase();
			}

			BaseBoardItem createdItem = freeCase.SetItemOnCase(ResourcesFight.WaterLily);
			MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(createdItem.gameObject);
			ShowItem(createdItem.GetComponent<SpriteRenderer>(), 0.5f);
		}

		yield break;
	}

	/// <summary>
	/// Clears every case holding a WaterSafeBoardItem; SetItem(null) empties the case at once while
	/// the 0.3 s fade still runs on the old object.
	/// </summary>
	IEnumerator RemoveWaterLily()
	{
		foreach (var boardCase in MainGameplay.Instance.Board.Cases)
		{
			if (boardCase.CurrentItemOnTile is WaterSafeBoardItem)
			{
				HideItem(boardCase.CurrentItemOnTile.GetComponent<SpriteRenderer>(), 0.3f, true);
				boardCase.SetItem(null);
			}
		}

		yield break;
	}

	IEnumerator WaterAttack()
	{
		// The wave tweens from y 2 to y -2 over 2 s, which matches the 40 ticks of 0.05 s below.
		GameObject wave = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BossWave);
		wave.transform.position = new Vector3(0, 2);
		LeanTween.move(wave, new Vector3(0, -2), 2);

		Collider2D collider = wave.GetComponent<Collider2D>();
		List<HeroGroupView> groups = new List<HeroGroupView>();
		BaseGameEvent.ShakeCameraBig();
		for (int i = 0; i < 40; i++)
		{
			foreach (var boardcase in MainGameplay.Instance.Board.Cases)
			{
				if (collider.bounds.Intersects(boardcase.Collider.bounds))
				{
					// Groups standing on a water-safe item, such as a lily, are not hit.
					if (boardcase.CurrentGroup != null && !(boardcase.CurrentItemOnTile is WaterSafeBoardItem))
					{
						// With int arguments Random.Range excludes the maximum, so Offset is -2,
						// -1, 0 or 1, used as an absolute x target.
						float Offset = Random.Range(-2, 2);
						// A group hit on several of the 40 ticks is added only once, so it is
						// relocated and damaged a single time.
						if (!groups.Contains(boardcase.CurrentGroup))
							groups.Add(boardcase.CurrentGroup);
						boardcase.CurrentGroup.StartStun();
						boardcase.CurrentGroup.MoveFly(new Vector3(Offset, -2, 0), 0.5f);
					}
				}
			}

			yield return new WaitForSeconds(0.05f);
		}

		Object.Destroy(wave);

		// Groups are handled one after another. Each is marked Reserved on a free case during a
		// 0.2 s flight to that position, then released and moved onto the case itself.
		foreach (var group in groups)
		{
			// Groups destroyed during the wave compare equal to null under Unity rules and are
			// skipped.
			if (group == null)
				continue;

			BoardCase currentOneFreeCase = MainGameplay.Instance.Board.GetFreeCaseNoNull();

			currentOneFreeCase.Reserved = true;

			group.MoveFly(currentOneFreeCase.transform.position, 0.2f);
			yield return new WaitForSeconds(0.2f);

			currentOneFreeCase.Reserved = false;

			group.MoveFly(currentOneFreeCase, 0.1f);
			// Damage and unstun wait until the group has landed.
			while (group.IsMoving())
			{
				yield return new WaitForEndOfFrame();
			}

			group.AreaDamage(GetDamage(Attack.AttackValue));
			BaseGameEvent.ShakeCameraLittle();
			group.StopStun();
		}
	}

	/// <summary>
	/// Any group on the target case is flung to a free case and any item on it is destroyed before
	/// the bomb is placed.
	/// </summary>
	protected override IEnumerator AttackCase(int index)
	{
		m_enemy.PlayAction("ThrowBomb");
		yield return new WaitForSeconds(0.3f);
		BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

		// si il y a des heros, on les expulse
		if (boardCase.CurrentGroup != null)
		{
			BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();
			boardCase.CurrentGroup.MoveFly(freeCase, 0.3f);
		}

		if (boardCase.CurrentItemOnTile != null)
		{
			Object.Destroy(boardCase.CurrentItemOnTile.gameObject);
		}

		MoveableBomb bomb = ResourcesManager.Instance.Instantiate<MoveableBomb>(ResourcesCollection.Fight, Attack.BulletResource);
		bomb.transform.position = m_enemy.transform.position;
		bomb.Damage = GetDamage(OnHeroBombDamage);
		// The bomb is bound to its case before it arrives; it travels 0.3 s while its Visual rises
		// 0.4 and falls back in two 0.15 s halves.
		bomb.Initialize(boardCase);
		LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
		LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);
	}

	protected override IEnumerator AttackAround(int index)
	{
		LargeStickAttack(index,
						 Attack,
						 ResourcesFight.LargeStick);
		yield break;
	}

	protected override IEnumerator AttackSpecial2()
	{
		if (!m_waterLilyCreated)
		{
			yield return CreateWaterLily();
		}
		else
		{
			yield return RemoveWaterLily();
		}

		m_waterLilyCreated = !m_waterLilyCreated;
	}

	protected override IEnumerator AttackSpecial3()
	{
		yield return WaterAttack();
	}

	/// <summary>
	/// Builds up to nine bubbles in three volleys of three, spawned 0.01 s apart, and keeps them
	/// disabled so they hover until launch.
	/// </summary>
	protected override IEnumerator Attack2()
	{
		List<Bullet> bullets = new List<Bullet>();

		for (int u = 0; u < 3; u++)
		{
			// If the boss dies, the continue statements skip the remaining spawns but the method
			// still goes on to aim any bubbles already made.
			if (m_enemy == null)
				continue;

			m_enemy.PlayAction("ThrowBomb");
			yield return new WaitForSeconds(0.05f);

			SoundsManager.PlaySound("event:/SFX/Enemy/bossToad/SFX_BossToad_attack_03_01");

			for (int i = 0; i < 3; i++)
			{
				if (m_enemy == null)
					continue;

				float offsetX = Random.Range(-0.1f, 0.1f);
				float offsetY = Random.Range(-0.1f, 0.2f);
				GameObject bulletGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BubbleBullet);
				bulletGo.transform.position = m_enemy.transform.position + new Vector3(offsetX, offsetY);

				Bullet bullet = bulletGo.GetComponent<Bullet>();
				bullet.enabled = false;
				bullets.Add(bullet);
				bullet.Damage = GetDamage(BubbleDamage);
				bullet.LifeTime = 6.0f;

				yield return new WaitForSeconds(0.3f / 30);
			}

			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(0.5f);

		// The case at index 4 is the fallback aim when no front hero is found.
		Vector3 destination = MainGameplay.Instance.Board.Cases[4].transform.position;

		HeroView hero = MainGameplay.Instance.GetRandomPlayerUnitFront();
		if (hero != null)
		{
			destination = hero.transform.position;
		}

		// The marker goes on the nearest case, but the bubbles aim at the raw destination point.
		BoardCase targetCase = MainGameplay.Instance.Board.GetNearestCase(destination);
		if (targetCase == null)
		{
			targetCase = MainGameplay.Instance.Board.Cases[4];
		}

		CreateTarget(targetCase.transform.position, ResourcesFight.TargetAnimation, 1.0f);

		if (m_enemy != null)
		{
			m_enemy.PlayAction("ThrowBomb");
		}

		yield return new WaitForSeconds(0.5f);

		foreach (var bullet in bullets)
		{
			if (bullet == null)
				continue;

			Vector3 direction = destination - bullet.transform.position;

			// A zero-length direction, such as a bubble sitting exactly on the destination, falls
			// back to straight down.
			if (direction.magnitude <= 0)
				direction = new Vector3(0, -1);
			else
				direction.Normalize();

			bullet.Direction = direction;
			bullet.enabled = true;

			yield return new WaitForSeconds(0.2f);
		}
	}

	protected override IEnumerator AttackSpecial1()
	{
		GameObject currentTongue = m_tongueBig;

		// Row 2 selects the small tongue, row 1 the medium one, and row 0 or -1 keeps the big one.
		int y = GetYClosestObject(m_enemy.CurrentCell);

		if (y == 2)
		{
			currentTongue = m_tongueSmall;
		}
		else if (y == 1)
		{
			currentTongue = m_tongueMedium;
		}

		m_enemy.PlayAction("AttackTongue");
		currentTongue.SetActive(true);
		currentTongue.GetComponent<SpriteAnimation>().PlayOnce();

		yield return new WaitForSeconds(0.55f);

		BoardCase boardCase = null;
		HeroGroupView currentGroup = null;
		BaseBoardItem currentItem = null;

		bool bomb = false;
		// With y at -1 the tongue finds nothing, so nothing is grabbed and neither follow-up
		// branch runs.
		if (y != -1)
		{
			boardCase = MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, y);
			currentGroup = boardCase.CurrentGroup;
			currentItem = boardCase.CurrentItemOnTile;

			//s'il y a un bouclier, on le détruit en premier puis on s'arrête
			if (boardCase.HasShield())
			{
				// Clearing the group only spares it; an item on the same case still takes the item
				// branch below.
				currentGroup = null;
				boardCase.DestroyShield();
			}

			if (currentGroup != null && currentGroup.CanAvoidAttack)
			{
				currentGroup = null;
			}

			if (currentGroup != null)
			{
				currentGroup.StartStun();
				currentGroup.MoveFly(m_enemy.transform.position, 0.4f);
			}
			else if (currentItem != null)
			{
				currentItem.Move(m_enemy.transform.position, 0.3f);
				// The grabbed item is disabled while it is pulled in, then destroyed after 0.35 s.
				currentItem.enabled = false;
			}
		}

		yield return new WaitForSeconds(0.35f);

		if (y != -1)
		{
			if (currentGroup != null)
			{
				currentGroup.HideRenderer();
				currentGroup.HideBars();
			}
			else if (currentItem != null)
			{
				if (currentItem is MoveableBomb)
				{
					bomb = true;
				}

				Object.Destroy(currentItem.gameObject);
			}
		}

		yield return new WaitForSeconds(0.03f);

		// The tongue is hidden about 0.93 s after it appeared.
		currentTongue.gameObject.SetActive(false);

		// A swallowed group is held 1.5 s, spat to a free case, shown again and damaged only after
		// it lands.
		if (currentGroup != null)
		{
			m_enemy.PlayAction("Swallow");

			yield return new WaitForSeconds(1.5f);

			m_enemy.PlayAction("ThrowBomb");
			yield return new WaitForSeconds(0.3f);
			boardCase = MainGameplay.Instance.Board.GetFreeCase();

			currentGroup.MoveFly(boardCase, 0.1f);
			currentGroup.ShowRenderer();
			currentGroup.ShowBars();
			currentGroup.StopStun();

			while (currentGroup.IsMoving())
			{
				yield return new WaitForEndOfFrame();
			}

			currentGroup.AreaDamage(GetDamage(Attack.AttackValue));
		}
		else if (bomb)
		{
			m_enemy.PlayAction("Swallow");

			AchievementsManager.Instance.ProgressTracker.IncrementToadBombEatenCount();

			yield return new WaitForSeconds(1.5f);

			SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_gen_Enemy_bomb_explode_01");

			// Ten explosions 0.1 s apart, each hitting the boss for m_damageOnBomb.
			for (int i = 0; i < 10; i++)
			{
				GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.CaseExplosion);
				Vector3 offset = Random.insideUnitCircle * 0.05f;
				go.transform.position = m_enemy.transform.position + offset + BulletBase.OffsetHitEnemy();

				m_enemy.Hit(m_damageOnBomb, HitType.FightNormal);
				BaseGameEvent.ShakeCameraLittle();
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	protected override IEnumerator JumpToXRandom()
	{
		// Lists the other columns 0 to 2 that hold no MoveableBomb in rows 0 to 2. With the boss
		// at 1 and a bomb in column 0, only column 2 remains. If every other column has a bomb,
		// all other columns become candidates.
		List<int> availableCases = new List<int>();

		for (int i = 0; i < 3; i++)
		{
			if (i == m_enemy.CurrentCell)
			{
				continue;
			}

			bool bombExist = false;
			for (int y = 0; y < 3; y++)
			{
				BaseBoardItem currentItem = MainGameplay.Instance.Board.GetCaseAt(i, y).CurrentItemOnTile;
				if (currentItem is MoveableBomb)
				{
					bombExist = true;
					break;
				}
			}

			if (!bombExist)
			{
				availableCases.Add(i);
			}
		}

		if (availableCases.Count == 0)
		{
			for (int i = 0; i < 3; i++)
			{
				if (m_enemy.CurrentCell != i)
				{
					availableCases.Add(i);
				}
			}
		}

		int rnd = Random.Range(0, availableCases.Count);
		yield return JumpToX(availableCases[rnd], 0.25f);
	}

	/// <summary>
	/// Scans the column from row 2 down to row 0 and returns the first row holding a group or an
	/// item; when none does, the loop ends with y decremented to -1.
	/// </summary>
	int GetYClosestObject(int caseX)
	{
		int y = 2;
		for (; y >= 0; y--)
		{
			BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(caseX, y);

			if (boardCase.CurrentGroup != null || boardCase.CurrentItemOnTile != null)
			{
				return y;
			}
		}

		return y; //y == -1
	}
}
