/*
 * Keeps the counters and timers of the run in progress and answers, for each achievement type, the
 * value the run has reached. Run events bump a counter, and some of them fail a "don't"
 * achievement through AchievementsManager at once. The several-run values add this run's counter
 * to the count held in the adventure state and are written back to AchievementsManager after each
 * gain. Achievements are found by their position in CurrentAdventure.Achievements. With no current
 * adventure, those base counts read 0 and nothing is written. Timers are made per type on first
 * use and measured in Time.time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counters and timers of the run in progress that the achievements read. A new tracker starts the
/// adventure timer; the run start replaces the tracker (AchievementsManager.ProgressTracker). The
/// several-run counters add this run to the count saved when the run started
/// (TempAchievementCount) and keep the total in the adventure state as they go, so a lost run
/// still counts.
/// </summary>
public class AchievementsProgressTracker
{
	public enum TimerType
	{
		Adventure,
		Boss
	}

	/// <summary>
	/// Elapsed sums the closed stretches; StartTime only means something while Running is true.
	/// </summary>
	private class Timer
	{
		public float Elapsed;
		public float StartTime;
		public bool Running;
	}

	/// <summary>
	/// GetTimer fills this as timers are asked for, so a type never started reads 0 seconds.
	/// </summary>
	private readonly Dictionary<TimerType, Timer> m_timers = new Dictionary<TimerType, Timer>();
	private bool m_bossFight;
	/// <summary>
	/// Damage and heal add up as floats and are floored only when read: hits of 2.6 and 2.6 give
	/// DamageTaken 5, where flooring each hit would give 4.
	/// </summary>
	private float m_damageTaken;
	private float m_healValue;
	/// <summary>
	/// Boss kills of this run only; BossKillCount adds the count from the run start.
	/// </summary>
	private int m_bossKillRun;

	public int GoldGainedRun { get; private set; }
	public int HitCount { get; private set; }
	public int HitCountBoss { get; private set; }
	public int UnitLost { get; private set; }
	public int ToadBombEaten { get; private set; }
	public int QueenColorChanged { get; private set; }
	public int FireBallLaunched { get; private set; }
	public int HardFightCount { get; private set; }
	public int SpellLauched { get; private set; }

	public int DamageTaken
	{
		get { return Mathf.FloorToInt(m_damageTaken); }
	}

	public int HealValue
	{
		get { return Mathf.FloorToInt(m_healValue); }
	}

	/// <summary>
	/// Example: 120 gold counted at the run start plus 35 gained this run reads 155.
	/// </summary>
	public int GoldGainedTotal
	{
		get { return GetCountAtRunStart(AchievementType.GoldGainSeveralRun) + GoldGainedRun; }
	}

	public int HealValueSeveralRun
	{
		get { return GetCountAtRunStart(AchievementType.HealXHealthSeveralRun) + HealValue; }
	}

	public int HardFightCountSeveralRun
	{
		get { return GetCountAtRunStart(AchievementType.DoXHardFightSeveralRun) + HardFightCount; }
	}

	public int BossKillCount
	{
		get { return GetCountAtRunStart(AchievementType.KillBossXTimesSeveralRun) + m_bossKillRun; }
	}

	public AchievementsProgressTracker()
	{
		StartTimer(TimerType.Adventure);
	}

	#region Timers

	/// <summary>
	/// Puts a fresh stopped timer in place, dropping both the elapsed time and any open stretch; it
	/// needs StartTimer to count again.
	/// </summary>
	public void ResetTimer(TimerType type)
	{
		m_timers[type] = new Timer();
	}

	public void StartTimer(TimerType type)
	{
		Timer timer = GetTimer(type);
		// A second start is ignored, so the open stretch keeps its first start time and no counted
		// seconds are lost.
		if (timer.Running)
			return;
		timer.StartTime = Time.time;
		timer.Running = true;
	}

	public void StopTimer(TimerType type)
	{
		Timer timer = GetTimer(type);
		if (!timer.Running)
			return;
		// Example: started at 10 s and stopped at 25 s adds 15 to Elapsed.
		timer.Elapsed += Time.time - timer.StartTime;
		timer.Running = false;
	}

	public void StopAllTimers()
	{
		// Only timers already made are stopped; a type never asked for gets no entry here.
		foreach (TimerType type in new List<TimerType>(m_timers.Keys))
			StopTimer(type);
	}

	/// <summary>
	/// Seconds counted between starts and stops, the running stretch included.
	/// </summary>
	public float GetTimerValue(TimerType type)
	{
		Timer timer = GetTimer(type);
		if (timer.Running)
			return timer.Elapsed + Time.time - timer.StartTime;
		return timer.Elapsed;
	}

	private Timer GetTimer(TimerType type)
	{
		Timer timer;
		if (!m_timers.TryGetValue(type, out timer))
		{
			timer = new Timer();
			m_timers[type] = timer;
		}
		return timer;
	}

	#endregion

	#region Run events

	/// <summary>
	/// This flag only decides whether AddHit also counts a boss hit; the Boss timer is started and
	/// stopped on its own.
	/// </summary>
	public void SetBossFightState(bool inBossFight)
	{
		m_bossFight = inBossFight;
	}

	/// <summary>
	/// A hero hit: counted (also as a boss hit during a boss fight), its damage added, and the
	/// never-hit achievement failed.
	/// </summary>
	public void AddHit(float damage)
	{
		HitCount++;
		if (m_bossFight)
			HitCountBoss++;
		m_damageTaken += damage;
		AchievementsManager.Instance.FailAchievement(AchievementType.DontBeHit);
	}

	public void AddUnitLost()
	{
		UnitLost++;
		AchievementsManager.Instance.FailAchievement(AchievementType.DontLoseUnit);
	}

	public void AddGold(int amount)
	{
		// Zero or negative amounts are ignored, so spending cannot lower the count or write the
		// save.
		if (amount <= 0)
			return;
		GoldGainedRun += amount;
		KeepSeveralRunCount(AchievementType.GoldGainSeveralRun, GoldGainedTotal);
	}

	public void AddHeal(float value)
	{
		if (value <= 0)
			return;
		m_healValue += value;
		KeepSeveralRunCount(AchievementType.HealXHealthSeveralRun, HealValueSeveralRun);
	}

	public void AddHardFight(int count)
	{
		HardFightCount += count;
		KeepSeveralRunCount(AchievementType.DoXHardFightSeveralRun, HardFightCountSeveralRun);
	}

	/// <summary>
	/// A class spell cast: a fire magician's counts as a fireball; any cast fails the no-spell
	/// achievement.
	/// </summary>
	public void AddSpell(HeroClass heroClass)
	{
		SpellLauched++;
		// SpellLauched counts every cast, FireBallLaunched only those of a FireMagician.
		if (heroClass == HeroClass.FireMagician)
			FireBallLaunched++;
		AchievementsManager.Instance.FailAchievement(AchievementType.FinishWithoutSpell);
	}

	public void AddItemBought()
	{
		AchievementsManager.Instance.FailAchievement(AchievementType.DontBuyItem);
	}

	public void AddHeroRecruited()
	{
		AchievementsManager.Instance.FailAchievement(AchievementType.DontRecruitHero);
	}

	public void IncrementBossKillCount()
	{
		m_bossKillRun++;
		KeepSeveralRunCount(AchievementType.KillBossXTimesSeveralRun, BossKillCount);
	}

	public void IncrementToadBombEatenCount()
	{
		ToadBombEaten++;
	}

	public void IncrementQueenColorChangeCount()
	{
		QueenColorChanged++;
	}

	public void OnWin()
	{
		// Stopping the timers first fixes the timer values that the achievements read after the
		// win.
		StopAllTimers();
		KeepSeveralRunCount(AchievementType.GoldGainSeveralRun, GoldGainedTotal);
		KeepSeveralRunCount(AchievementType.HealXHealthSeveralRun, HealValueSeveralRun);
		KeepSeveralRunCount(AchievementType.DoXHardFightSeveralRun, HardFightCountSeveralRun);
		KeepSeveralRunCount(AchievementType.KillBossXTimesSeveralRun, BossKillCount);
	}

	#endregion

	/// <summary>
	/// True when the team has a leader of the class that the FinishWithXLeader achievement names.
	/// </summary>
	public bool HasLeader()
	{
		// False outside an adventure, without a composition, or when the adventure has no
		// FinishWithXLeader achievement.
		if (AdventureManager.Instance.CurrentAdventure == null || PlayerGameplay.Instance.Composition == null)
			return false;
		AchievementInstance achievement = AchievementsManager.Instance.GetAchievementInstance(AchievementType.FinishWithXLeader);
		if (achievement == null)
			return false;
		return PlayerGameplay.Instance.Composition.GetLeader(achievement.Class) != null;
	}

	/// <summary>
	/// The count kept in the save for this achievement of the current adventure.
	/// </summary>
	public int GetAchievementProgress(AchievementType type)
	{
		int index = GetAchievementIndex(type);
		if (index < 0)
			return 0;
		return AchievementsManager.Instance.GetAchievementValue(index);
	}

	/// <summary>
	/// The value that the run in progress has reached for this achievement.
	/// </summary>
	public int GetAchievementTemporaryProgress(AchievementType type)
	{
		switch (type)
		{
			// Timers are floored to whole seconds: 59.9 s counts as 59.
			case AchievementType.BeatBossTimer:				return Mathf.FloorToInt(GetTimerValue(TimerType.Boss));
			case AchievementType.BeatAdventureTimer:		return Mathf.FloorToInt(GetTimerValue(TimerType.Adventure));
			case AchievementType.GoldOnEnd:					return PlayerGameplay.Instance.Gold;
			case AchievementType.GoldGain:					return GoldGainedRun;
			case AchievementType.GoldGainSeveralRun:		return GoldGainedTotal;
			case AchievementType.DamageTakenRun:			return DamageTaken;
			// The hero counts need the gameplay scene; anywhere else they read 0.
			case AchievementType.MoreThanXHeroInGroup:		return MainGameplay.Instance != null ? GameplayTools.GetHighestHeroCount() : 0;
			case AchievementType.MoreThanXHeroTotal:		return MainGameplay.Instance != null ? GameplayTools.GetAllGroupHeroesCount() : 0;
			case AchievementType.DontBeHitXTimes:			return HitCount;
			case AchievementType.DontBeHitXTimesBoss:		return HitCountBoss;
			case AchievementType.LoseLessThanXHeroRun:		return UnitLost;
			case AchievementType.KillBossXTimesSeveralRun:	return BossKillCount;
			case AchievementType.FinishWithXLeader:			return HasLeader() ? 1 : 0;
			case AchievementType.ToadEatXBomb:				return ToadBombEaten;
			case AchievementType.LaunchXFireBall:			return FireBallLaunched;
			case AchievementType.HealXHealth:				return HealValue;
			case AchievementType.HealXHealthSeveralRun:		return HealValueSeveralRun;
			case AchievementType.DoXHardFight:				return HardFightCount;
			case AchievementType.DoXHardFightSeveralRun:	return HardFightCountSeveralRun;
			case AchievementType.LaunchXSpell:				return SpellLauched;
			case AchievementType.QueenChangeColor:			return QueenColorChanged;
		}
		// Types with no case here, such as DontBeHit, which is only failed by events, read 0.
		return 0;
	}

	private int GetAchievementIndex(AchievementType type)
	{
		if (AdventureManager.Instance == null || AdventureManager.Instance.CurrentAdventure == null)
			return -1;
		// The position in the adventure's list keys both the saved value and the adventure state;
		// -1 when the type is absent, and the first match when it appears twice.
		return AdventureManager.Instance.CurrentAdventure.Achievements.FindIndex(achievement => achievement.Type == type);
	}

	private int GetCountAtRunStart(AchievementType type)
	{
		int index = GetAchievementIndex(type);
		if (index < 0)
			return 0;
		// The adventure state is picked by the adventure's LevelIndex and the achievement by the
		// same position as in the list.
		return AchievementsManager.Instance.GetAdventureState(AdventureManager.Instance.CurrentAdventure.LevelIndex).Achievements[index].TempAchievementCount;
	}

	private void KeepSeveralRunCount(AchievementType type, int total)
	{
		int index = GetAchievementIndex(type);
		// A Done achievement keeps its saved value, so a later total never overwrites it.
		if (index < 0 || AchievementsManager.Instance.GetAchievementCompletion(index) == AchievementCompletion.Done)
			return;
		AchievementsManager.Instance.SetAchievementValue(index, total);
	}
}
