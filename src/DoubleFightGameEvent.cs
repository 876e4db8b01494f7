/*
 * Runs a hard fight against two enemies as a coroutine. It spawns both enemies, starts the fight
 * with the hard-fight timer and waits until the enemies are dead. It then records the encounter,
 * counts one hard fight toward achievements and cleans up. Outside test mode it also grants hard
 * rewards.
 */
using System.Collections;

internal class DoubleFightGameEvent : BaseFightGameEvent
{
	public EnemyType EnemyType2;
	EnemyView m_enemy2;

	public DoubleFightGameEvent(EnemyType enemyType, EnemyType enemyType2) : base(enemyType)
	{
		EnemyType2 = enemyType2;
	}

	public override EventTypeIcon Icon
	{
		get
		{
			return EventTypeIcon.HardFight;
		}
	}

	public override int GetEnemyLife(int index = 0)
	{
		// Index 0 reads the first enemy and 1 the second, which is assigned in Start; any other
		// index gives -1.
		if (index == 0)
			return (int)m_enemy.Life;
		else if (index == 1)
			return (int)m_enemy2.Life;
		return -1;
	}

	public override IEnumerator Start(GameHistoryManager manager)
	{
		// The first enemy takes position 2 and the second position 0 in CreateEnemy.
		m_enemy = CreateEnemy(2, EnemyType);
		m_enemy.InitializeScene();
		m_enemy2 = CreateEnemy(0, EnemyType2);
		m_enemy2.InitializeScene();
		ShakeCameraBig(0.2f);
		ShowLifeBars();
		// After ShowLifeBars has shown the bars, the one at index 2 is hidden again.
		MainGameplayUI.Instance.HideLifeBar(2);
		//select the music
		SoundsManager.PlayMusic(manager.CurrentWorld >= 2 ? MusicListManager.Instance.MusicBattle2 : MusicListManager.Instance.MusicBattle);
		//start the fight, the fight shouldn't be ended by timer
		yield return GenericStartFight(MainGameplay.Instance.Datas.TimerHardFight);
		// One analytics start is sent per enemy type, after the fight-start coroutine has
		// finished.
		AnalyticsTool.StartFight((int)EnemyType);
		AnalyticsTool.StartFight((int)EnemyType2);
		yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());

		PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.HardFight, EnemyType, EnemyType2);
		AchievementsManager.Instance.ProgressTracker.AddHardFight(1);
		StopFight();
		CleanFight();
		if (!PlayerGameplay.Instance.IsTest)
			yield return Rewards(manager, RewardType.Hard);
	}
}
