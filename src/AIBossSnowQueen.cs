/*
 * Runs a snow queen boss fight built from freezing, blocking and projectile attacks. BeforeStart
 * creates one laser beam, attaches it to the sprite's LaserBeamPosition child and disables its
 * collider. Attack1 then enables that collider for a timed burst, and StopLaser disables it again.
 * AttackSpecial3 places snowballs on tiles 0 and 6 and records them in m_moveables. Attack3
 * destroys those snowballs after its bullet storm, so the list links the two attacks. Several
 * effects are scheduled as separate coroutines on MainGameplay, so the attack coroutines can
 * finish before those effects happen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIBossSnowQueen : BaseAI
{
	public AttackType StalactiteDamage;
	public AttackType SnowBallStormDamage;
	public AIAttackDefinition Attack;

	LaserBeam m_laser;
	BoxCollider2D m_laserCollider;
	List<MoveableBoardItem> m_moveables = new List<MoveableBoardItem>();

	public AIBossSnowQueen( EnemyView enemy ) : base( enemy )
	{
		var enemyParams = enemy.Informations.AIParams;
		Attack = enemyParams[0].AttackDefinition;
		ListActions = enemyParams[1].ListSequenceActions;

		StalactiteDamage = enemyParams[0].AttackTypeValue;
		SnowBallStormDamage = enemyParams[1].AttackTypeValue;
	}

	public override void BeforeStart()
	{
		m_laser = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.BossSnowQueenLaser);
        // The laser's damage is computed once here, from Attack.AttackValue, and is not updated
        // later.
        m_laser.GetComponent<MagicBarrier>().Damage = GetDamage( Attack.AttackValue, false );
        m_laser.transform.parent = m_enemy.SpriteRenderer.transform.Find("LaserBeamPosition").transform;
		m_laser.transform.localPosition = Vector3.zero;
		m_laserCollider = m_laser.GetComponent<BoxCollider2D>();
		m_laserCollider.enabled = false;
	}

	protected override IEnumerator Start()
	{
		yield return PhaseAIBehavior(ListActions, 50, true);
	}

	protected override IEnumerator AttackSpecial1()
	{
		BaseGameEvent.ShakeCameraBig( 0.8f );
		m_enemy.PlayAction("Attack", false);
		SoundsManager.PlaySound("event:/SFX/Enemy/bossIceQueen/SFX_BossSnowQueen_attack_03_01");
		yield return new WaitForSeconds(1f);
		GameObject wave = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BossBlizzard);
		wave.transform.position = new Vector3(0f, 2f, 0f);
		LeanTween.move(wave, new Vector3(0f, -2f, 0f), 1.5f);
		Collider2D collider = wave.GetComponent<Collider2D>();
		BaseGameEvent.ShakeCameraBig( 0.2f );
		yield return new WaitForSeconds(0.5f);

		// The board is polled 40 times at 0.05 s intervals, about 2 s in all, while the wave
		// tweens down from y 2 to y -2. A group is frozen when its tile's collider bounds
		// intersect the wave's bounds. The HasGroupEffect check keeps a group that already has an
		// effect from getting a second ice block.
		for (int i = 0; i < 40; i++)
		{
			foreach (BoardCase boardCase in MainGameplay.Instance.Board.Cases)
			{
				if (boardCase.Collider.bounds.Intersects(collider.bounds) && boardCase.CurrentGroup != null && !boardCase.CurrentGroup.HasGroupEffect())
				{
					IceBlockGroupEffect effect = ResourcesManager.Instance.Instantiate<IceBlockGroupEffect>(ResourcesCollection.Fight, ResourcesFight.GroupIceBlock);
					effect.Apply(boardCase.CurrentGroup);
				}
			}

			yield return new WaitForSeconds(0.05f);
		}

		GameObject.Destroy(wave);
		Debug.Log("end");
	}

	protected override IEnumerator Attack1()
	{
		m_laser.StartLaser();
		SoundsManager.PlaySound("event:/SFX/Enemy/bossIceQueen/SFX_BossSnowQueen_attack_04_01");
		m_enemy.PlayAction("BlowStart", false);
		m_enemy.SetState("BlowCycle");
		yield return new WaitForSeconds(0.4f);

		// StopLaser runs on MainGameplay rather than inside this coroutine, so after 2 s it turns
		// off the collider and the beam. The drawing loop below keeps redrawing each frame until
		// IsShooting reports false.
		MainGameplay.Instance.StartCoroutine(StopLaser(2f));
		m_laserCollider.enabled = true;
		BaseGameEvent.ShakeCameraBig( 0.2f );
		while (m_laser.IsShooting())
		{
			m_laser.DrawLaser(m_laser.transform.position, m_laser.transform.position + new Vector3(0, -1f, 0f));
			yield return new WaitForEndOfFrame();
		}
	}

	protected IEnumerator StopLaser(float delay)
	{
		yield return new WaitForSeconds(delay);
		m_laserCollider.enabled = false;
		m_laser.StopLaser();
		m_enemy.PlayAction("BlowEnd", false);
		m_enemy.SetState("Idle");
	}

	protected override IEnumerator Attack2()
	{
		m_enemy.PlayAction("BlowStart", false);
		m_enemy.SetState("BlowCycle");
		yield return new WaitForSeconds(0.4f);
		SoundsManager.PlaySound("event:/SFX/Enemy/bossIceQueen/SFX_BossSnowQueen_attack_05_01");
		for (int i = 0; i < 20; i++)
		{
			// Twenty bullets are fired, each straight down with a random X of ±0.2, a speed
			// boosted by up to 0.2, and a gap of 0.01–0.026 s. The whole burst lasts about 0.2–0.5
			// s.
			Bullet bullet = ThrowBullet(ResourcesFight.BulletChocoBall, 15, new Vector2(UnityEngine.Random.Range(-0.2f, 0.2f), -1f), 0.15f);
			ShowItem(bullet.SpriteRenderer);
			bullet.Speed = Attack.BulletSpeed + UnityEngine.Random.Range(0f, 0.2f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.026f));
		}

		yield return new WaitForSeconds(0.1f);


		m_enemy.PlayAction("BlowEnd", false);
		m_enemy.SetState("Idle");
	}

	protected override IEnumerator AttackCase(int index)
	{
		m_enemy.PlayAction("Attack", false);
		yield return new WaitForSeconds(0.5f);

		Vector3 positionToThow = GameplayTools.GetPositionInBoard(index);
		CreateTarget(positionToThow, ResourcesFight.TargetAnimation);
		// The cone lands one second later through a separate coroutine, so this attack returns
		// after its 0.5 s wait without waiting for the hit.
		MainGameplay.Instance.StartCoroutine(OnBulletDown(GameplayTools.GetCaseByIndex(index)));
	}

	IEnumerator OnBulletDown(BoardCase boardCase)
	{
		yield return new WaitForSeconds(1f);
		CreateBullet(boardCase);
	}

	void CreateBullet(BoardCase boardCase)
	{
		if (boardCase == null)
			return;

		BulletAreaCase bullet = ResourcesManager.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight, ResourcesFight.BulletCone);
        bullet.isConeBullet = true;
		bullet.Damage = GetDamage(StalactiteDamage, false);
        bullet.SetDestination(boardCase);
        // The cone spawns 5 units above the tile and is sent to that tile with SetDestination.
        bullet.transform.position = boardCase.transform.position + new Vector3(0f, 5f, 0f);
	}

	protected override IEnumerator AttackSpecial2()
	{
		BoardCase boardCase = MainGameplay.Instance.Board.Cases[4];

		// When tile 4 already holds a blockable item, the attack does nothing, so repeated use
		// never stacks blocks.
		if (boardCase.CurrentItemOnTile != null && boardCase.CurrentItemOnTile is BlockableBoardItem)
			yield break;

		Vector3 posititon = GameplayTools.GetPositionInBoard(4);
		CreateTarget(posititon, ResourcesFight.TargetBlue);
		m_enemy.PlayAction("Attack", false);
		GameObject item = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BlockableWorld2);
		item.transform.position = posititon;
		BaseGameEvent.ShakeCameraLittle( 0.2f );
		if (boardCase.CurrentGroup != null)
		{
			// A group on the target tile is flown to a free case over 0.3 s before the block takes
			// its tile. SpawnShieldIce follows the same steps.
			BoardCase caseToFly = MainGameplay.Instance.Board.GetFreeCase();
			boardCase.CurrentGroup.MoveFly(caseToFly, 0.3f);
		}

		if (boardCase.CurrentItemOnTile != null)
			GameObject.Destroy(boardCase.CurrentItemOnTile.gameObject);

		item.GetComponent<BlockableBoardItem>().Initialize(MainGameplay.Instance.Board.Cases[4], false);
	}

	protected override IEnumerator AttackSpecial3()
	{
		SpawnShieldIce(0);
		SpawnShieldIce(6);
		yield break;
	}

	private void SpawnShieldIce(int index)
	{
		m_enemy.PlayAction("Attack", false);
		BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

		if (boardCase.CurrentGroup != null)
		{
			BoardCase caseToFly = MainGameplay.Instance.Board.GetFreeCase();
			boardCase.CurrentGroup.MoveFly(caseToFly, 0.3f);
		}

		if (boardCase.CurrentItemOnTile != null)
			GameObject.Destroy(boardCase.CurrentItemOnTile.gameObject);

		Vector3 posititon = GameplayTools.GetPositionInBoard(index);
		MoveableBoardItem item = ResourcesManager.Instance.Instantiate<MoveableBoardItem>(ResourcesCollection.Fight, ResourcesFight.MoveableSnowBall);
		item.Initialize(MainGameplay.Instance.Board.Cases[index], false);
		item.transform.position = posititon;
		m_moveables.Add(item);
	}

	protected override IEnumerator Attack3()
	{
		m_enemy.PlayAction("CastStart", false);
		m_enemy.SetState("CastCycle");
		SoundsManager.PlaySound("event:/SFX/Enemy/bossIceQueen/SFX_BossSnowQueen_attack_01_01");
		// One hundred bullets at 0.05–0.075 s intervals make the storm last about 5–7.5 s, and the
		// camera shakes on each shot.
		for (int i = 0; i < 100; i++)
		{
			Bullet bullet = ResourcesManager.Instance.Instantiate<Bullet>(ResourcesCollection.Fight, ResourcesFight.BulletChocoBall);
			bullet.Damage = GetDamage(SnowBallStormDamage, false);
			bullet.Direction = new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), -1, 0);
            bullet.transform.position = m_enemy.transform.position + new Vector3(UnityEngine.Random.Range(-.5f, .5f), UnityEngine.Random.Range(-.1f, .5f), 0);
			ShowItem(bullet.SpriteRenderer);
			BaseGameEvent.ShakeCameraLittle( 0.2f );
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.075f));
		}

		m_enemy.PlayAction("CastEnd", false);
		m_enemy.SetState("Idle");
		yield return new WaitForSeconds(2f);

		// The null check skips snowballs that were already destroyed elsewhere. Clearing the list
		// afterwards means a later Attack3 only handles snowballs spawned since this one.
		foreach (MoveableBoardItem moveable in m_moveables)
			if (moveable != null)
				GameObject.Destroy(moveable.gameObject);

		m_moveables.Clear();
	}
}
