using System.Collections;
using UnityEngine;

/// <summary>
/// A description of an event where the monster must not be killed
/// </summary>
internal class DontKillMonsterGameEvent : BaseFightGameEvent
{

	SimpleGameEventInformation m_eventInfo;

	/// <summary>
	/// Constructor
	/// </summary>
	public DontKillMonsterGameEvent(SimpleGameEventInformation eventInfo, EnemyType enemy) : base(enemy)
	{
		m_eventInfo = eventInfo;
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
		//initialize monster with min life = 1
		m_enemy = CreateEnemy(1, EnemyType);
		m_enemy.InitializeScene();
		// LifeMin of 1 keeps the monster alive during the first phase, so the choice canvas can
		// still appear.
		m_enemy.LifeMin = 1;
		ShakeCameraBig(0.2f);
		ShowLifeBars();
		//select the good music
		SoundsManager.PlayMusic(manager.CurrentWorld >= 2 ? MusicListManager.Instance.MusicBattle2 : MusicListManager.Instance.MusicBattle);
		//start fight with a long timer
		yield return GenericStartFight(MainGameplay.Instance.Datas.TimerHardFight);

		//wait enemy life be less than 50%
		while (m_enemy.Life >= m_enemy.LifeMax / 2)
			yield return new WaitForEndOfFrame();

		//pause fight
		MainGameplay.Instance.PauseFight();
		// Waits for the pause to take effect before protecting the heroes, so the canvas does not
		// open while the fight is still running.
		while (!MainGameplay.Instance.IsPaused())
			yield return new WaitForEndOfFrame();

		//enemy can't do damage and player can't take damage
		m_enemy.Attackable = false;
		foreach (var unitGroup in MainGameplay.Instance.PlayerGroups)
			unitGroup.SetInvincibility(true);
		yield return new WaitForSeconds(0.1f);

		//launch canvas to explain we can't kill and to have an other fight or a different monster
		CanvasEvent message = DisplayEvent(m_eventInfo);
		while (message.State == CanvasEvent.ButtonClicked.None)
			yield return new WaitForEndOfFrame();

		//player take damage again
		foreach (var unitGroup in MainGameplay.Instance.PlayerGroups)
			unitGroup.SetInvincibility(false);
		//other fight
		if (message.Choice.Consequences[0].ConsequenceType == GameEventConsequenceType.Event)
		{
			//initialize life min to 0
			m_enemy.LifeMin = 0;

			//start fight again 
			MainGameplay.Instance.ResumeFight();
			m_enemy.Attackable = true;

			AnalyticsTool.StartFight((int)EnemyType);
			yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());

			//record the current encounter
			PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.NormalFight, EnemyType);

			StopFight();
			CleanFight();
			//no gold for a debugGame
			if (!PlayerGameplay.Instance.IsTest)
				yield return Rewards(manager, RewardType.Normal);
			yield break;
		}

		//choose a benediction
		if (message.Choice.Consequences[0].ConsequenceType == GameEventConsequenceType.Benediction)
		{
			EventSpecialEffect effect = EventSpecialEffectFactory.GetRandomBenediction();
			// Started with 2 as its argument, unlike effects started elsewhere.
			MainGameplay.Instance.StartSpecialEffect(effect, 2);

			string effectMessage = TranslationBase.Instance.GetTranslationFor("EVENT_SPECIALEFFECT_BENEDICTION") +
					"\n";
			effectMessage +=
				TranslationBase.Instance.GetTranslationFor(string.Format("EVENT_SPECIALEFFECT_{0}", (int)effect.Type));
			CanvasEvent canvas = GameplayTools.DisplayMessageOK(effectMessage, GameEventIcon.HolySword);
			while (canvas.State == CanvasEvent.ButtonClicked.None)
				yield return new WaitForEndOfFrame();
		}
		// Any other consequence, including a benediction, leaves the monster unkilled, so there is
		// no encounter record and no reward.
		HideLifeBars();
		StopFight();
		CleanFight();
		manager.ShowNextLocation();
	}


}
