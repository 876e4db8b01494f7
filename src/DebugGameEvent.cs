using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A debug event where any fight or event can be selected and started
/// </summary>
public class DebugGameEvent : BaseFightGameEvent
{
	List<FightDefinition> m_allFights = new List<FightDefinition>();
	//Fight enemy types
	public EnemyType EnemyType2;
	public EnemyType EnemyType3;

	//bool to know if we are in a fight or in an event
	bool? m_isFight;
	//bool to stop fight or event to select new one
	bool m_returnToChoice = false;

	//monsters which are in the current fight
	EnemyView m_enemy1;
	EnemyView m_enemy2;

	//current fight and event selected
	FightDefinition m_selectedFight;
	SimpleGameEventInformation m_selectedEvent;

	//canvas to select fight or event
	DebugGameEventCanvas m_eventCanvas;

	//constructor
	public DebugGameEvent(EnemyType enemyType) : base(enemyType)
	{
		EnemyType = enemyType;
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
	/// Returns the life of enemy during a fight
	/// </summary>
	public override int GetEnemyLife(int index = 0)
	{
		// Index 0 is the middle enemy, 1 the second enemy and 2 the third; -1 means that slot is
		// empty.
		if (m_enemy != null && index == 0)
			return (int)m_enemy.Life;
		if (m_enemy1 != null && index == 1)
			return (int)m_enemy1.Life;
		if (m_enemy2 != null && index == 2)
			return (int)m_enemy2.Life;
		return -1;
	}

	/// <summary>
	/// The coroutine called when the event is started
	/// </summary>
	public override IEnumerator Start(GameHistoryManager manager)
	{
		// Builds the fight list once, before the loop, so canvas indices stay stable across every
		// return to the selection screen.
		Setup();
		while (!MainGameplay.Instance.IsGameOver)
		{
			//reset bool
			MainGameplay.Instance.GlobalInvincibility = false;
			// Each pass starts from a blank choice, so a fight or event picked before a Return is
			// never launched by accident.
			m_returnToChoice = false;
			m_isFight = null;
			m_selectedFight = null;
			m_selectedEvent = null;
			//if there is no canvas we create it
			if (m_eventCanvas == null)
				m_eventCanvas = GameObject.Instantiate(Resources.Load<DebugGameEventCanvas>("Debug/DebugGameEventCanvas"));
			// If the canvas prefab cannot be loaded there is nothing to choose from, so the debug
			// run stops here.
			if (m_eventCanvas == null)
				yield break;
			m_eventCanvas.gameObject.SetActive(true);
			m_eventCanvas.Initialize(this);
			//wait the player choose
			while (m_eventCanvas.Waiting)
				yield return new WaitForEndOfFrame();

			//if we don't return to selection because fight/event are completed we hide canvas
			//if we return to selection we redo a loop
			if (!m_returnToChoice && m_isFight != null)
			{
				m_eventCanvas.gameObject.SetActive(false);
				//fight
				if (m_isFight.Value)
				{
					//we always have one fight even if we selected an event
					if (m_selectedFight == null)
						m_selectedFight = m_allFights[0];

					//initialize all monster and animation to spawn
					if (m_selectedFight.Enemies.Count == 3)
					{
						m_enemy2 = CreateEnemy(0, m_selectedFight.Enemies[2]);
						m_enemy2.InitializeScene();
					}
					if (m_selectedFight.Enemies.Count >= 2)
					{
						m_enemy1 = CreateEnemy(2, m_selectedFight.Enemies[1]);
						m_enemy1.InitializeScene();
					}
					m_enemy = CreateEnemy(1, m_selectedFight.Enemies[0]);
					m_enemy.InitializeScene();

					//start fight
					SoundsManager.PlayMusic(MusicListManager.Instance.MusicBattle);
					// Debug fights use the hard fight timer whatever fight was chosen.
					yield return GenericStartFight(MainGameplay.Instance.Datas.TimerHardFight);

					//wait monster death to clean and end the fight
					yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());

					StopFight();
					CleanFight();
					//we come back with heal heroes
					foreach (var unitGroup in MainGameplay.Instance.PlayerGroups)
					{
						// Heals every group by a large fixed amount and resets it to Idle, so the
						// next debug fight starts from full life.
						unitGroup.Heal(999);
						unitGroup.SetState("Idle");
					}
				}
				//event
				else
				{
					//we always have one event even if we selected a fight
					if (m_selectedEvent == null)
						m_selectedEvent = MainGameplay.Instance.EventDatas.GameEvent[0];

					//start the event
					Assets.Scripts.GameEvent.SimpleGameEvent simpleEvent = new Assets.Scripts.GameEvent.SimpleGameEvent(-1);
					yield return simpleEvent.DebugWorkingStart(m_selectedEvent);
				}
			}
			// Waits one frame before showing the selection canvas again.
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Create the entire list of fight
	/// </summary>
	private void Setup()
	{
		//we check world informations (classic, hard and boss fight)
		foreach (WorldDefinition world in WorldsDefinitions.Instance.WorldsAvailable)
		{
			// Normal fights add one enemy each, hard fights add their whole enemy list, and each
			// world ends with its boss, so the list order is world by world.
			foreach (FightProbabilityDefinition item in world.Fights)
				m_allFights.Add(new FightDefinition(item.Enemy));
			foreach (HardFightProbabilityDefinition item in world.HardFight)
				m_allFights.Add(new FightDefinition(item.Enemies.ToArray()));
			m_allFights.Add(new FightDefinition(world.Boss));
		}
	}

	/// <summary>
	/// Called by the canvas when we want to come back to current fight or event selection
	/// </summary>
	public void Return()
	{
		m_returnToChoice = true;
	}

	/// <summary>
	/// Called by the canvas when a fight is selected
	/// </summary>
	public void SetFight(int index)
	{
		// The index comes from the canvas and must be inside m_allFights, because the list is not
		// checked here.
		m_selectedFight = m_allFights[index];
	}

	/// <summary>
	/// Called by the canvas when an event is selected
	/// </summary>
	public void SetEvent(int index)
	{
		m_selectedEvent = MainGameplay.Instance.EventDatas.GameEvent[index];
	}

	/// <summary>
	/// State to know if we start a fight or an event
	/// </summary>
	/// <param name="state">If set to <c>true</c> we start fight.</param>
	public void SetIsFight(bool state)
	{
		m_isFight = state;
		// Fills the canvas with either the fight list or the event list, in the same order that
		// SetFight and SetEvent index into.
		if (m_isFight == true)
			m_eventCanvas.InitialiseFight(m_allFights);
		else
			m_eventCanvas.InitializeEvent(MainGameplay.Instance.EventDatas.GameEvent);
	}

}

/// <summary>
/// Fight definition is a list of monsters in a fight
/// </summary>
public class FightDefinition
{

	public List<EnemyType> Enemies;

	public FightDefinition(params EnemyType[] enemies)
	{
		Enemies = new List<EnemyType>();
		foreach (EnemyType item in enemies)
			Enemies.Add(item);
	}
}
