using System.Collections;
using Assets.Scripts.GameEvent;

/// <summary>
/// A description of a classic event that leads to a fight
/// </summary>
internal class FightGameEvent : BaseFightGameEvent
{


	/// <summary>
	/// Constructor
	/// </summary>
	public FightGameEvent(EnemyType enemyType) : base(enemyType)
	{
	}

	/// <summary>
	/// Gets the icon to show in the gamplay menu
	/// </summary>
	public override EventTypeIcon Icon
	{
		get
		{
			return EventTypeIcon.None;
		}
	}

	/// <summary>
	/// The coroutine called when the event is started
	/// </summary>
	public override IEnumerator Start(GameHistoryManager manager)
	{
		// In harder mode the enemy type may be swapped for its hard version before it is created.
		if (MainGameplay.Instance.EnemyHarder)
		{
			bool alreadyHarder = false;
			bool setMoreDamage = false;
			// Special data is read from the original type before the swap; if the enemy was
			// already harder it is read again from the new type.
			var enemyData = EnemyInformations.Instance.EnemiesDic[EnemyType];
			SpecialGameplayType specialEffect = SpecialGameplayType.None;
			specialEffect = enemyData.SpecialGameplayType;
			EnemyType = EnemyInformations.Instance.GetHardType(EnemyType, out alreadyHarder);

			if (alreadyHarder)
			{
				enemyData = EnemyInformations.Instance.EnemiesDic[EnemyType];
				specialEffect = enemyData.SpecialGameplayType;
			}
			else if (enemyData.CanBeHarder)
			{
				// An enemy that can be made harder keeps its own special and gets a random one
				// only if it has none.
				if (specialEffect == SpecialGameplayType.None)
					specialEffect = RunEffectHarder.GetRandomSpecial();
			}
			else
			{
				// Enemies that cannot be made harder get extra damage instead of a special.
				setMoreDamage = true;
			}

			//Generate mob
			m_enemy = CreateEnemy(1, EnemyType);
			m_enemy.InitializeScene(specialEffect);

			m_enemy.HarderFightMoreDamage(setMoreDamage);
		}
		else
		{
			//Generate mob
			m_enemy = CreateEnemy(1, EnemyType);
			m_enemy.InitializeScene();
		}
		ShakeCameraBig(0.2f);
		ShowLifeBars();
		//Select music
		SoundsManager.PlayMusic(manager.CurrentWorld >= 2 ? MusicListManager.Instance.MusicBattle2 : MusicListManager.Instance.MusicBattle);
		//Generate the fight
		yield return GenericStartFight(MainGameplay.Instance.Datas.TimerNormalFight);

		//Analytics
		AnalyticsTool.StartFight((int)EnemyType);

		//Wait the monster to be dead to do end of fight activities
		yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());

		// The encounter is recorded with the type after any hard swap.
		PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.NormalFight, EnemyType);

		StopFight();
		CleanFight();
		//Manage rewards on end of fight
		if (!PlayerGameplay.Instance.IsTest)
			yield return Rewards(manager, RewardType.Normal);
	}


}
