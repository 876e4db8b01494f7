using Assets.Scripts.UI.ActorView;
using UnityEngine;

/// <summary>
/// Heal the weakest hero group every x seconds
/// </summary>
public class BenedictionHealInGame : EventSpecialEffect
{
	float m_lifeTimer;
	public float LifeTimer = 5;

	public float ValueHeal = 10;

	public BenedictionHealInGame()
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
		// Counts down by frame time and resets to LifeTimer, so with the default values it heals
		// 10 every 5 seconds.
		m_lifeTimer -= Time.deltaTime;
		//When timer is finished we heal the weaker hero group
		if (m_lifeTimer < 0)
		{
			m_lifeTimer = LifeTimer;
			bool healed = false;
			HeroGroupView lessLifeGroup = GameplayTools.GetMoreDamagedGroup();
			if (lessLifeGroup != null)
			{
				// The heal effect plays only when Heal returns true.
				healed = lessLifeGroup.Heal(ValueHeal);
				if (healed)
				{
					GameObject prefab = ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.HealSpell);
					GameObject fx = GameObject.Instantiate(prefab);
					fx.transform.position = lessLifeGroup.GetCase().transform.position;
				}
			}
		}
	}


}
