/*
 * Runs a dragon boss fight whose attacks target fixed sets of board tile indices, chosen at random
 * from a left or a right side. Each attack shows target markers, waits a delay read from the
 * enemy's AI parameters, plays head and hand animations, then either deals damage to those tiles
 * or launches a fireball. TransitionPhase2 sets m_phaseTwo and the shared
 * MainGameplay.DragonPhaseTwo flag. After that, fang and claw attacks also spawn lava splashes and
 * shove groups across the board. Clean clears the shared flag again. The index lists and the child
 * sprite references are only filled in BeforeStart, so the attack coroutines depend on it having
 * run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIBossDragon : BaseAI
{
	public AttackType FangDamage;
	public AttackType ClawDamage;
	public AttackType FireballDamage;
	public float FireballLifetime;
	public float DelayTargetFang;
	public float DelayTargetClaw;
	public float DelayTargetFireball;

	public AIAttackDefinition Attack;

	bool m_phaseTwo;
	ActorViewStandAlone m_head;
	ActorViewStandAlone m_clawLeft;
	ActorViewStandAlone m_clawRight;
	Vector3 m_fireballLeft;
	Vector3 m_fireballRight;
	/// <summary>
	/// Each of these arrays holds two tile index lists: slot 0 is used when the side is left and
	/// slot 1 when it is right.
	/// </summary>
	List<int>[] m_fangIndexes = new List<int>[2];
	List<int>[] m_clawIndexes = new List<int>[2];
	List<int>[] m_fireballIndexes = new List<int>[2];

	public AIBossDragon(EnemyView enemy)
		: base(enemy)
	{
		// Entries 0 and 1 are each read twice, for an attack definition or action list and for a
		// damage type. The later lines read up to entry 6, so the parameter list needs at least
		// seven entries.
		var enemyParams = enemy.Informations.AIParams;
		Attack = enemyParams[0].AttackDefinition;
		ListActions = enemyParams[1].ListSequenceActions;

		FangDamage = enemyParams[0].AttackTypeValue;
		ClawDamage = enemyParams[1].AttackTypeValue;
		FireballDamage = enemyParams[2].AttackTypeValue;
		FireballLifetime = enemyParams[3].FloatValue;
		DelayTargetFang = enemyParams[4].FloatValue;
		DelayTargetClaw = enemyParams[5].FloatValue;
		DelayTargetFireball = enemyParams[6].FloatValue;
	}

	public override void BackstageInitialisation()
	{
		InitializeLavaBoard();
	}

	public override void BeforeStart()
	{
		InitializeLavaBoardGroup();

		// The fang pair overlaps on tiles 4 and 5, and the fireball pair overlaps on tiles 3, 4
		// and 5. A bite or a fireball from either side therefore hits those shared tiles.
		m_fangIndexes[0] = new List<int>
		{ 1, 2, 4, 5 };
		m_fangIndexes[1] = new List<int>
		{ 4, 5, 7, 8 };

		m_clawIndexes[0] = new List<int>
		{ 0, 1, 2 };
		m_clawIndexes[1] = new List<int>
		{ 6, 7, 8 };

		m_fireballIndexes[0] = new List<int>
		{ 0, 1, 2, 3, 4, 5 };
		m_fireballIndexes[1] = new List<int>
		{ 3, 4, 5, 6, 7, 8 };

		// Transform.Find returns null for a missing child, so the sprite must have children named
		// Head, Hand_Left and Hand_Right, or these calls throw.
		m_head = m_enemy.SpriteRenderer.transform.Find("Head").GetComponent<ActorViewStandAlone>();
		m_clawLeft = m_enemy.SpriteRenderer.transform.Find("Hand_Left").GetComponent<ActorViewStandAlone>();
		m_clawRight = m_enemy.SpriteRenderer.transform.Find("Hand_Right").GetComponent<ActorViewStandAlone>();

		// Only world positions are stored here, captured once. Later moves of the sprite are not
		// reflected in where fireballs spawn.
		m_fireballLeft = m_enemy.SpriteRenderer.transform.Find("Fireball_Left").transform.position;
		m_fireballRight = m_enemy.SpriteRenderer.transform.Find("Fireball_Right").transform.position;

		List<ColorModifier> bodies = new List<ColorModifier>();
		bodies.Add(m_clawLeft.GetComponent<ColorModifier>());
		bodies.Add(m_clawRight.GetComponent<ColorModifier>());
		m_enemy.AddBodies(bodies);
	}

	protected override IEnumerator Start()
	{
		yield return PhaseAIBehavior(ListActions, 50, true);
	}

	protected override IEnumerator Attack4Case(int index)
	{
		// The tile index is ignored; the side is picked by RandomBool instead.
		yield return FangAttack(RandomBool());
	}

	protected override IEnumerator Attack1()
	{
		yield return ClawAttack(RandomBool());
	}

	protected override IEnumerator AttackSpecial1()
	{
		yield return FireBall(RandomBool());
	}

	protected override IEnumerator AttackSpecial3()
	{
		yield return TransitionPhase2();
	}

	private IEnumerator FireBall(bool left)
	{
		ShowTargets(m_fireballIndexes[left ? 0 : 1]);
		yield return new WaitForSeconds(DelayTargetFireball);
		// This variable holds whichever hand GetHand picks for the side, left or right.
		ActorViewStandAlone rightHand = GetHand(left);
		SetHead(left);
		m_head.PlayAction("AnticipationFireball", false);
		rightHand.PlayAction("Move", false);

		yield return new WaitForSeconds(m_head.GetActionDuration("AnticipationFireball"));
		m_head.PlayAction("Fireball", false);
		SoundsManager.PlaySound("event:/SFX/Enemy/bossDragon/SFX_Dragon_attack_fireBreath_01");
		yield return new WaitForSeconds(0.2f);
		// This path calls no CheckDamage; the fireball carries its own damage and moves straight
		// down. It is destroyed after FireballLifetime seconds, whether or not it has hit
		// anything.
		BulletLargeStick bullet = ResourcesManager.Instance.Instantiate<BulletLargeStick>(ResourcesCollection.Fight, ResourcesFight.BigFireball);
		bullet.Damage = GetDamage(FireballDamage, false);
		bullet.Speed = Attack.BulletSpeed;
		bullet.SortingOffset = 100;
		bullet.Direction = new Vector2(0f, -1f);
		bullet.transform.position = GetFireballPos(left);

		GameObject.Destroy(bullet.gameObject, FireballLifetime);
	}

	private IEnumerator FangAttack(bool left)
	{
		ShowTargets(m_fangIndexes[left ? 0 : 1]);
		yield return new WaitForSeconds(DelayTargetFang);
		ActorViewStandAlone rightHand = GetHand(left);
		SetHead(left);
		m_head.PlayAction("AnticipationFang", false);
		rightHand.PlayAction("Move", false);

		yield return new WaitForSeconds(m_head.GetActionDuration("AnticipationFang"));
		m_head.PlayAction("Fang", false);
		SoundsManager.PlaySound("event:/SFX/Enemy/bossDragon/SFX_Dragon_attack_bite_01");
		yield return new WaitForSeconds(0.2f);
		BaseGameEvent.ShakeCameraBig();
		CheckDamage(m_fangIndexes[left ? 0 : 1], FangDamage);

		if (m_phaseTwo)
		{
			Transform lava = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.LavaSplashFang).transform;
			// For a right-side bite the splash sits at inter-case 3. For a left-side bite it uses
			// inter-case 2, then takes its X from tile 4, and its scale is mirrored to -1.
			lava.position = MainGameplay.Instance.Board.GetInterCase(left ? 2 : 3);
			if (left)
				lava.transform.SetX(MainGameplay.Instance.Board.Cases[4].transform.position.x);
			lava.localScale = new Vector3(left ? -1f : 1f, 1f, 1f);
		}

		// Groups are shoved only after this pause, so CheckDamage has already hit them on the
		// tiles they occupied.
		yield return new WaitForSeconds(0.2f);

		if (m_phaseTwo)
			MoveGroupFang(left);
	}

	private IEnumerator ClawAttack(bool left)
	{
		ShowTargets(m_clawIndexes[left ? 0 : 1]);
		yield return new WaitForSeconds(DelayTargetClaw);
		ActorViewStandAlone rightHand = GetHand(left);
		SetHead(left);
		m_head.PlayAction("AnticipationClaw", false);
		// The hand is forced to the hidden state before playing Out, and it is set back to Idle at
		// the end of the attack.
		rightHand.SetState("Hided");
		rightHand.PlayAction("Out", false);
		yield return new WaitForSeconds(m_head.GetActionDuration("AnticipationClaw"));
		m_head.PlayAction("Claw", false);
		rightHand.PlayAction("Claw", false);
		SoundsManager.PlaySound("event:/SFX/Enemy/bossDragon/SFX_Dragon_attack_claw_01");
		yield return new WaitForSeconds(0.5f);
		BaseGameEvent.ShakeCameraBig();
		CheckDamage(m_clawIndexes[left ? 0 : 1], ClawDamage);

		if (m_phaseTwo)
		{
			Transform lava = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.LavaSplashCol).transform;
			// The splash is placed on the middle entry of the column list: tile 1 for the left
			// side, tile 7 for the right.
			lava.position = MainGameplay.Instance.Board.Cases[m_clawIndexes[left ? 0 : 1][1]].transform.position;
			MoveGroupClaw(m_clawIndexes[left ? 0 : 1], left);
		}

		yield return new WaitForSeconds(0.2f);
		rightHand.PlayAction("In", false);
		rightHand.SetState("Idle");
	}

	private IEnumerator TransitionPhase2()
	{
		m_phaseTwo = true;
		MainGameplay.Instance.DragonPhaseTwo = true;
		GameObject wave = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BossLavaWave);
		wave.transform.position = new Vector3(2f, -0.4f, 0f);
		LeanTween.move(wave, new Vector3(-2f, -0.4f, 0f), 1.5f);
		GameObject.Destroy(wave, 1.5f);
		BaseGameEvent.ShakeCameraBig( 0.2f );
		SoundsManager.PlaySound("event:/SFX/Enemy/bossDragon/SFX_Dragon_phaseChange_lavaWave_01");
		yield return new WaitForSeconds(0.7f);
		// Tiles are walked from the last index down. The loop pauses 0.05 s after handling indices
		// 6 and 3, so the lava covers the board in three steps: 8–6, 5–3, then 2–0. Each occupied
		// tile gets a raft effect on its group, and any existing tile effect is destroyed.
		for (int i = MainGameplay.Instance.Board.Cases.Count - 1; i >= 0; i--)
		{
			BoardCase boardCase = MainGameplay.Instance.Board.Cases[i];

			if (boardCase.CurrentEffectOnTile != null)
				GameObject.Destroy(boardCase.CurrentEffectOnTile.gameObject);

			if (boardCase.CurrentGroup != null)
				ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Raft).GetComponent<RaftEffect>().Apply(boardCase.CurrentGroup);

			if (i == 6 || i == 3)
				yield return new WaitForSeconds(0.05f);
		}
	}

	private void MoveGroupClaw(List<int> caseIndexes, bool left)
	{
		// A left attack pushes groups toward +X and a right attack pushes them toward -X.
		int gap = left ? 1 : -1;

		foreach (int item in caseIndexes)
		{
			// Set anew for each tile, so every tile in the column moves only after its own
			// neighbour check.
			bool cachedCase = false;
			BoardCase boardCase = MainGameplay.Instance.Board.Cases[item];

			if (boardCase != null)
			{
				// When no tile exists at X+gap, cachedCase stays false and the group on this tile
				// does not move. When the neighbour holds a group, that group is first pushed one
				// more step, and only if that next tile exists and is empty. Otherwise nothing
				// moves.
				BoardCase caseAtIndex = MainGameplay.Instance.Board.GetCaseAt(boardCase.X + gap, boardCase.Y);

				if (caseAtIndex != null)
				{
					//Check if next case has a group
					if (caseAtIndex.CurrentGroup != null)
					{
						BoardCase caseAfter = MainGameplay.Instance.Board.GetCaseAt(caseAtIndex.X + gap, caseAtIndex.Y);

						if (caseAfter != null && caseAfter.CurrentGroup == null)
						{
							caseAtIndex.CurrentGroup.SetCase(caseAfter);
							cachedCase = true;
						}
					}
					else
						cachedCase = true;
				}

				if (cachedCase && boardCase.CurrentGroup != null)
					boardCase.CurrentGroup.SetCase(caseAtIndex);
			}
		}
	}

	private void MoveGroupFang(bool left)
	{
		List<int> fangOrderedIndex = new List<int>();

		// The tiles are visited in a fixed order and the gap changes by position in that order.
		// Take a left bite: tiles 0 and 3 step by (0,1), tiles 8 and 7 step by (-1,0), and tile 6
		// steps by (-1,1). A right bite visits 6, 3, 2, 1, 0 with +1 in place of -1 on X. A group
		// moves only when its target tile exists and has no group, so earlier moves can free tiles
		// for later ones.
		if (left)
			fangOrderedIndex.AddRange(new[] { 0, 3, 8, 7, 6 });
		else
			fangOrderedIndex.AddRange(new[] { 6, 3, 2, 1, 0 });

		Vector2Int gap = new Vector2Int(0, 1);

		for (int i = 0; i < fangOrderedIndex.Count; i++)
		{
			if (i == fangOrderedIndex.Count - 1)
				gap = new Vector2Int(left ? -1 : 1, 1);
			else if (i == 2)
				gap = new Vector2Int(left ? -1 : 1, 0);

			BoardCase boardCase = MainGameplay.Instance.Board.Cases[fangOrderedIndex[i]];

			if (boardCase != null && boardCase.CurrentGroup != null)
			{
				BoardCase caseAtIndex = MainGameplay.Instance.Board.GetCaseAt(boardCase.X + gap.x, boardCase.Y + gap.y);

				if (caseAtIndex != null && caseAtIndex.CurrentGroup == null)
					boardCase.CurrentGroup.SetCase(caseAtIndex);
			}
		}
	}

	/// <summary>
	/// Damage is applied only to tiles that hold a group, but an item lying on any targeted tile is
	/// destroyed either way.
	/// </summary>
	private void CheckDamage(List<int> caseIndexes, AttackType attackType)
	{
		foreach (int item in caseIndexes)
		{
			BoardCase boardCase = MainGameplay.Instance.Board.Cases[item];
			if (boardCase != null)
			{
				if (boardCase.CurrentGroup != null)
					boardCase.DoDamage(GetDamage(attackType, false));
				if (boardCase.CurrentItemOnTile != null)
					GameObject.Destroy(boardCase.CurrentItemOnTile.gameObject);
			}
		}
	}

	private void ShowTargets(List<int> caseIndexes)
	{
		foreach (int item in caseIndexes)
			CreateTarget(MainGameplay.Instance.Board.Cases[item].transform.position, ResourcesFight.TargetAnimation);
	}

	private void SetHead( bool left )
	{
		if (m_head == null)
			return;
		m_head.transform.localScale = new Vector3( left ? -1f : 1f, 1f, 1f );
	}

	private Vector3 GetFireballPos(bool left)
	{
		return left ? m_fireballLeft : m_fireballRight;
	}

	private ActorViewStandAlone GetHand(bool left)
	{
		return left ? m_clawLeft : m_clawRight;
	}

	private string GetSide(bool left)
	{
		return left ? "Left" : "Right";
	}

	bool RandomBool()
	{
		// Random.Range with int bounds excludes the upper bound, so it returns 0 or 1, giving each
		// side an even chance.
		return UnityEngine.Random.Range(0, 2) > 0 ? true : false;
	}

	public override void Clean()
	{
		// This resets the shared flag that TransitionPhase2 set, so it does not stay true after
		// this AI is cleaned.
		MainGameplay.Instance.DragonPhaseTwo = false;
	}
}
