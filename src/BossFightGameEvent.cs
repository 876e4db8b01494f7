/*
 * Runs a boss fight. The enemy's data may switch the environment first; a warning and boss music
 * play for 2 seconds. The achievement boss timer is reset and started, and the enemy is spawned in
 * slot 1. The shared fight sequence then runs to its end. Gold and item rewards follow only
 * outside an adventure, and the run always moves to the next world.
 */
using Assets.Scripts.GameEvent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class BossFightGameEvent : BaseFightGameEvent
{
    public BossFightGameEvent(EnemyType enemyType) : base(enemyType)
    {
    }

    public override EventTypeIcon Icon
    {
        get
        {
            return EventTypeIcon.Boss;
        }
    }
    public override IEnumerator Start(GameHistoryManager manager)
    {
        MainGameplayUI.Instance.PanelNormal.SetActive(false);

        EnemyData enemyData = EnemyInformations.Instance.EnemiesDic[EnemyType];

        bool initialized = InitializeScene(enemyData);
        GameObject warningGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Warning);
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Battle_Boss_Warning_01");
        SoundsManager.PlayMusic(MusicListManager.Instance.MusicBossBattle, false, false, false);
        yield return new WaitForSeconds(2f);

        AchievementsManager.Instance.ProgressTracker.SetBossFightState(true);
        AchievementsManager.Instance.ProgressTracker.ResetTimer(AchievementsProgressTracker.TimerType.Boss);
        AchievementsManager.Instance.ProgressTracker.StartTimer(AchievementsProgressTracker.TimerType.Boss);

        GameObject.Destroy(warningGo);
        m_enemy = CreateEnemy(1, EnemyType);

        // Enemies not flagged as boss are scaled down and restored to full life: LifeMax 1000 with
        // PercentLifeForNoBoss 0.5 gives 500.
        if (!enemyData.IsBoss)
        {
            m_enemy.LifeMax = m_enemy.LifeMax * MainGameplay.Instance.Datas.PercentLifeForNoBoss;
            m_enemy.Life = m_enemy.LifeMax;
        }

        m_enemy.IsInitialized = initialized;
        m_enemy.InitializeScene();
        ShakeCameraBig();
        ShowLifeBars();

        if (AdventureManager.Instance.CurrentAdventure != null && AdventureManager.Instance.CurrentAdventure.TutorialIndex == 1)
        {
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_FIGHT_BOSS"), GuardExpression.Happy, true);
            // In the first tutorial adventure the fight waits for the tutorial message to end.
            yield return TutorialManager.WaitEndOfMessage(1f);
        }

        yield return GenericStartFight(MainGameplay.Instance.Datas.TimerBossFight);
        AnalyticsTool.StartFight((int)EnemyType);
        yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());
        PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.BossFight, new EnemyType[] { EnemyType });
        StopFight();
        CleanFight();

        AchievementsManager.Instance.ProgressTracker.StopTimer(AchievementsProgressTracker.TimerType.Boss);
        AchievementsManager.Instance.ProgressTracker.SetBossFightState(false);
        Debug.Log("Timer Boss: " + AchievementsManager.Instance.ProgressTracker.GetTimerValue(AchievementsProgressTracker.TimerType.Boss));

        yield return new WaitForSeconds(2f);

        // Rewards are given only outside an adventure.
        if (AdventureManager.Instance.CurrentAdventure == null)
        {
            yield return Rewards(manager, RewardType.Boss);
            MainGameplayUI.Instance.PanelLittleVictory.SetActive(false);
        }

        MainGameplay.Instance.GameHistory.NextWorld();
    }

    public bool InitializeScene(EnemyData enemy)
    {
        // Returns true if the exclusive environment or a world environment index was applied; -1
        // means none, and both can apply.
        bool initialized = false;
        if (enemy.SpecialGameplayType == SpecialGameplayType.ExclusiveEnvironment)
        {
            MainGameplay.Instance.GameHistory.SetExclusiveEnvironment();
            initialized = true;
        }
        if (enemy.WorldEnvironmentIndex != -1)
        {
            MainGameplay.Instance.GameHistory.SetEnvironmentByIndex(enemy.WorldEnvironmentIndex);
            MainGameplay.Instance.Board.transform.SetLocalY(0f);
            initialized = true;
        }
        return initialized;
    }
}
