using System;
using UnityEngine;

/// <summary>
/// Persistent manager of the once-a-day gem reward. PlayerGameplay.DailyDate holds the moment of
/// the UTC+7 calendar when the next reward becomes available; the registered display shows either
/// that the reward is ready or the time left.
/// </summary>
public class DailyRewardManager : MonoBehaviour
{
    public static DailyRewardManager Instance;

    public int DailyRewardAmount = 50;

    /// <summary>
    /// Set by the DailyRewardDisplay while it is shown.
    /// </summary>
    public DailyRewardDisplay Display { get; set; }

    public bool IsAvailable
    {
        get { return PlayerGameplay.GetUTC7Date() >= PlayerGameplay.Instance.DailyDate; }
    }

    /// <summary>
    /// Hours, minutes and seconds until the next reward, as "hh:mm:ss".
    /// </summary>
    public string TimeLeftString
    {
        get
        {
            TimeSpan left = PlayerGameplay.Instance.DailyDate - PlayerGameplay.GetUTC7Date();
            if (left < TimeSpan.Zero)
                left = TimeSpan.Zero;
            return ((int)left.TotalHours).ToString(m_zeroPadding) + ":" + left.Minutes.ToString(m_zeroPadding) + ":" + left.Seconds.ToString(m_zeroPadding);
        }
    }

    private const string m_zeroPadding = "D2";

    private bool m_wasAvailable;
    private string m_lastTimeLeft;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    /// <summary>
    /// Called by the menu once it is loaded: the menu's timer shows the reward's state from the
    /// start.
    /// </summary>
    public void OnSceneLoad()
    {
        Refresh();
    }

    void Update()
    {
        if (PlayerGameplay.Instance == null)
            return;
        bool available = IsAvailable;
        if (available != m_wasAvailable || (!available && TimeLeftString != m_lastTimeLeft))
            Refresh();
    }

    private void Refresh()
    {
        m_wasAvailable = IsAvailable;
        m_lastTimeLeft = m_wasAvailable ? null : TimeLeftString;
        if (MainMenuScene.Instance != null)
        {
            if (m_wasAvailable)
                TranslationBase.SetText(MainMenuScene.Instance.TextTimerDaily, "DAILY_AVAILABLE");
            else
                TranslationBase.SetTextAlreadyTranslated(MainMenuScene.Instance.TextTimerDaily, m_lastTimeLeft);
        }
        if (Display == null)
            return;
        if (m_wasAvailable)
        {
            Display.SetDailyToAvailable();
        }
        else
        {
            Display.SetDailyToUnAvailable();
            Display.UpdateCountdown(m_lastTimeLeft);
        }
    }

    /// <summary>
    /// Asks before giving the reward; nothing happens while the next one is not due.
    /// </summary>
    public void ClickDailyReward()
    {
        if (!IsAvailable)
            return;
        MainMenuScene.ShowDailyConfirmation("DAILY_REWARD_ASK", GiveReward);
    }

    private void GiveReward()
    {
        if (!IsAvailable)
            return;
        DateTime today = PlayerGameplay.GetUTC7Date();
        PlayerGameplay.Instance.DailyDate = new DateTime(today.Year, today.Month, today.Day).AddDays(1);
        PlayerGameplay.Instance.AddGems(DailyRewardAmount);
        SaveManager.Instance.SaveGlobal();
        Refresh();
    }
}
