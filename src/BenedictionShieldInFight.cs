/*
 * During a fight, counts a timer down on each in-game update and, each time it drops below zero,
 * rearms it and spawns a shield on a randomly chosen board case. StartFight must arm the timer
 * before updates begin. Each shield's damage count comes from the shared warrior shield value per
 * unit.
 */
using Assets.Scripts.UI.ActorView;
using UnityEngine;

/// <summary>
/// Add shield on a random board case every x seconds
/// </summary>
public class BenedictionShieldInFight : EventSpecialEffect
{
	float m_lifeTimer;
	public float LifeTimer = 15;

	public BenedictionShieldInFight()
	{ }

	public override bool IsBenediction()
	{
		return true;
	}

	public override void StartFight()
	{
		m_lifeTimer = LifeTimer;
	}

	public override void UpdateInGame()
	{
		m_lifeTimer -= Time.deltaTime;
		//When timer is finished we add shield
		if (m_lifeTimer < 0)
		{
			// Rearming before spawning places one shield per LifeTimer period, every 15 seconds by
			// default.
			m_lifeTimer = LifeTimer;
			// The int form of Random.Range excludes 9, so indices 0 to 8 are drawn; the board must
			// hold at least nine cases.
			BoardCase randomCase = MainGameplay.Instance.Board.Cases[Random.Range(0, 9)];
			GameObject prefab = ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.ShieldSpell);
			GameObject toCreate = GameObject.Instantiate<GameObject>(prefab);
			toCreate.transform.position = randomCase.transform.position;
			ShieldSpell shield = toCreate.GetComponent<ShieldSpell>();
			shield.GetComponent<ActorViewLite>().PlayAction("Spawn");
			shield.DamageCount = MainGameplay.Instance.Datas.WarriorSpellShieldValuePerUnit;
			randomCase.SetShield(shield);
		}
	}


}
