/*
 * Runs two fights in a row with a choice between them. The first fight, against EnemyType, runs
 * until WaitEnemyAlive returns; then the fight is paused, the heroes are made invincible, and a
 * panel built from m_eventInfos is shown. If the first consequence of the chosen option is
 * Continue, the fight is torn down and the map moves on. Otherwise a second fight against
 * EnemyType2 runs with the same music and timer, and it is then recorded as one hard encounter.
 * Hard rewards are given unless the player is in test mode.
 */
using System.Collections;
using UnityEngine;

internal class TwoFightInARow : BaseFightGameEvent
{
    public override EventTypeIcon Icon
    {
        get
        {
            return EventTypeIcon.None;
        }
    }

    public EnemyType EnemyType2;

    private SimpleGameEventInformation m_eventInfos;

    public TwoFightInARow(SimpleGameEventInformation infos, EnemyType enemy, EnemyType enemy2) : base(enemy)
    {
        m_eventInfos = infos;
        EnemyType2 = enemy2;
    }

    public override IEnumerator Start(GameHistoryManager manager)
    {
        m_enemy = CreateEnemy(1, EnemyType);
        m_enemy.InitializeScene();

        BaseGameEvent.ShakeCameraBig(0.2f);
        ShowLifeBars();

        // Worlds 2 and above use MusicBattle2. For example, CurrentWorld 1 uses MusicBattle.
        string musicBattle = manager.CurrentWorld >= 2 ? MusicListManager.Instance.MusicBattle2 : MusicListManager.Instance.MusicBattle;
        SoundsManager.PlayMusic(musicBattle, false, false, false);

        yield return GenericStartFight(MainGameplay.Instance.Datas.TimerNormalFight);

        yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());

        MainGameplay.Instance.PauseFight();
        // The heroes stay invincible for as long as the panel waits, and this is undone right
        // after a choice.
        foreach (var item in MainGameplay.Instance.PlayerGroups)
        {
            item.SetInvincibility(true);
        }

        yield return new WaitForSeconds(0.1f);

        CanvasEvent message = DisplayEvent(m_eventInfos, null);


        // Polls every frame until the panel state leaves NONE.
        while (message.State == CanvasEvent.EventState.NONE)
        {
            yield return new WaitForEndOfFrame();
        }

        foreach (var item in MainGameplay.Instance.PlayerGroups)
        {
            item.SetInvincibility(false);
        }

        // Only the first consequence is checked. Continue skips the second fight, the encounter
        // record and the rewards.
        if (message.Choice.Consequences[0].ConsequenceType == GameEventConsequenceType.Continue)
        {
            HideLifeBars();
            StopFight();
            CleanFight();
            manager.ShowNextLocation();
            yield break;
        }

        // Resuming undoes PauseFight before the first enemy is cleaned up and the second one is
        // created.
        MainGameplay.Instance.ResumeFight();

        // Second fight !
        CleanFight();

        m_enemy = CreateEnemy(1, EnemyType2);
        m_enemy.InitializeScene();

        BaseGameEvent.ShakeCameraBig(0.2f);
        ShowLifeBars();

        SoundsManager.PlayMusic(musicBattle, false, false, false);

        yield return GenericStartFight(MainGameplay.Instance.Datas.TimerNormalFight);

        yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());


        // Analytics and the encounter for both enemies are logged together, and only after the
        // second WaitEnemyAlive.
        AnalyticsTool.StartFight((int)EnemyType);
        AnalyticsTool.StartFight((int)EnemyType2);
        PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.HardFight, new EnemyType[] { EnemyType, EnemyType2 });
        AchievementsManager.Instance.ProgressTracker.AddHardFight(1);
        StopFight();
        CleanFight();

        if (!PlayerGameplay.Instance.IsTest)
            yield return Rewards(manager, RewardType.Hard);
    }
}
