using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The screen of a run: gold, fight timer, enemy life bars, the map's panels and Go button, the
/// item-found and inventory canvases, the small victory panel and the fades. The gold shown may lag
/// behind the real gold while coins fly to the counter (see GameTools.PiecesAnimation).
/// </summary>
public class MainGameplayUI : MonoBehaviour
{
    public static MainGameplayUI Instance;

    public GameObject PanelNormal;
    public GameObject PanelLittleVictory;
    public GameObject NextWorld;
    public GameObject ChooseDestinationParent;
    public GameObject ButtonGo;

    public TextMeshProUGUI TextGold;
    public TextMeshProUGUI TextGoldWon;
    public TextMeshProUGUI TextTimer;
    public TextMeshProUGUI TextWorld;
    public TextMeshProUGUI TextEnemyName;
    public TextMeshProUGUI TextCurrentLevel;

    public Image OverflowBackground;

    /// <summary>
    /// Fill images of the enemy life bars, one per enemy slot.
    /// </summary>
    public List<Image> LifeBars = new List<Image>();

    /// <summary>
    /// Full-screen black layer of FadeToBlack and FadeToGame.
    /// </summary>
    public CanvasGroup FadeScreen;

    /// <summary>
    /// Floating text of damage and stun feedbacks.
    /// </summary>
    public TextMeshProUGUI PrefabTextFeedback;

    /// <summary>
    /// Where the flying coins of a gold reward start.
    /// </summary>
    public Transform CoinsStart;

    public CanvasItemFound CanvasItemFound;
    public CanvasInventory CanvasInventory;
    public CanvasGameOver CanvasGameOver;
    public BenedictionUI BenedictionUI;

    bool m_isInMenu;
    int m_fakeGold;
    int m_fakedCount;
    List<EnemyView> m_lifeBarEnemies = new List<EnemyView>();

    public bool IsInMenu
    {
        get { return m_isInMenu; }
    }

    void Awake()
    {
        Instance = this;
        ButtonGo.SetActive(false);
        PanelLittleVictory.SetActive(false);
        NextWorld.SetActive(false);
        ChooseDestinationParent.SetActive(false);
        TextTimer.enabled = false;
        HideLifeBars();
        m_fakeGold = PlayerGameplay.Instance.Gold;
        UpdateGoldText();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        // No coin in flight: the counter shows the real gold.
        if (m_fakedCount <= 0 && m_fakeGold != PlayerGameplay.Instance.Gold)
        {
            m_fakedCount = 0;
            m_fakeGold = PlayerGameplay.Instance.Gold;
            UpdateGoldText();
        }

        if (TextTimer.enabled && MainGameplay.Instance != null)
        {
            TextTimer.text = Mathf.CeilToInt(MainGameplay.Instance.FightTimeLeft).ToString();
        }

        for (int i = 0; i < m_lifeBarEnemies.Count && i < LifeBars.Count; i++)
        {
            EnemyView enemy = m_lifeBarEnemies[i];

            if (enemy != null && enemy.LifeMax > 0)
            {
                LifeBars[i].fillAmount = Mathf.Clamp01(enemy.Life / enemy.LifeMax);
            }
        }
    }

    /// <summary>
    /// While a menu is open (map, event, message) the board takes no input.
    /// </summary>
    public void SetIsMenu(bool state)
    {
        m_isInMenu = state;
    }

    /// <summary>
    /// Shows or hides the board and the player's groups, hidden while the map is shown.
    /// </summary>
    public void SetTeamActiveState(bool state)
    {
        MainGameplay.Instance.Board.gameObject.SetActive(state);

        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            if (state)
            {
                group.ShowRenderer();
            }
            else
            {
                group.HideRenderer();
                group.HideBars();
            }
        }
    }

    #region Gold

    void UpdateGoldText()
    {
        TextGold.text = m_fakeGold.ToString();
    }

    public void SetFakeGoldAmount(int amount)
    {
        m_fakeGold = amount;
        UpdateGoldText();
    }

    /// <summary>
    /// Counts coins about to fly to the counter; the counter follows their arrival until the last.
    /// </summary>
    public void AddFakedCount(int count)
    {
        m_fakedCount += count;
    }

    public void FakeUpdateGold(int amount)
    {
        m_fakeGold += amount;
        m_fakedCount--;
        UpdateGoldText();
    }

    /// <summary>
    /// Coins fly from the reward to the counter for the amount won (or lost), then the counter is
    /// left a moment before the caller goes on.
    /// </summary>
    public IEnumerator GoldAnim(int amount, float duration, bool gain)
    {
        if (amount > 0)
        {
            SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Gem_own_01");
            yield return GameTools.PiecesAnimation(transform, CoinsStart.position, TextGold.transform.position, Vector3.up, amount, gain);
        }

        yield return new WaitForSeconds(duration);
    }

    #endregion

    #region Map and victory

    public void ShowGo()
    {
        ButtonGo.SetActive(true);
    }

    /// <summary>
    /// The Go button, and the continue button of the small victory panel: back to the map to
    /// choose the next location.
    /// </summary>
    public void OnClickGo()
    {
        if ((!ButtonGo.activeSelf && !PanelLittleVictory.activeSelf) || MainGameplay.Instance.IsGameOver)
        {
            return;
        }

        ButtonGo.SetActive(false);
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
        MainGameplay.Instance.GameHistory.ShowMap();
    }

    /// <summary>
    /// The debug button of the map: instead of a location, the debug event lets any fight or
    /// event of the worlds be chosen and played, again and again.
    /// </summary>
    public void OnClickDebugEvent()
    {
        if (!ChooseDestinationParent.activeSelf || MainGameplay.Instance.IsGameOver)
        {
            return;
        }

        ChooseDestinationParent.SetActive(false);
        SetIsMenu(false);
        SetTeamActiveState(true);
        MainGameplay.Instance.CurrentEvent = new DebugGameEvent(EnemyType.None);
        SequentialManager.Instance.PlaySequence("MainGame", MainGameplay.Instance.CurrentEvent.Start(MainGameplay.Instance.GameHistory));
    }

    public void ShowLittleVictory()
    {
        PanelLittleVictory.SetActive(true);
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Battle_LevelEnd_Victory_01");
    }

    #endregion

    #region Life bars and feedbacks

    public void SetLifeBars(List<EnemyView> enemies)
    {
        m_lifeBarEnemies = new List<EnemyView>(enemies);
        bool hidden = MainGameplay.Instance.GetEventSpecialEffect() is MaledictionHideLifebar;

        for (int i = 0; i < LifeBars.Count; i++)
        {
            LifeBars[i].gameObject.SetActive(!hidden && i < enemies.Count);
        }
    }

    public void HideLifeBars()
    {
        m_lifeBarEnemies.Clear();

        foreach (Image bar in LifeBars)
        {
            bar.gameObject.SetActive(false);
        }
    }

    public void HideLifeBar(int index)
    {
        if (index < LifeBars.Count)
        {
            LifeBars[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A text that pops at a world position then rises and fades out; an important one stays
    /// longer and bigger.
    /// </summary>
    public void AddTextFeedback(Vector3 position, string text, Color color, Vector3 scale, bool important, float popDuration)
    {
        TextMeshProUGUI feedback = Instantiate(PrefabTextFeedback);
        feedback.text = text;
        feedback.color = color;
        feedback.transform.position = position;
        feedback.transform.localScale = Vector3.zero;
        Vector3 finalScale = important ? scale * 1.5f : scale;
        LeanTween.scale(feedback.gameObject, finalScale, popDuration).setEaseOutCubic();
        float life = important ? 1.2f : 0.6f;
        LeanTween.moveY(feedback.gameObject, position.y + 0.09f, life).setDelay(popDuration);
        Destroy(feedback.gameObject, popDuration + life);
    }

    public void FadeToBlack(float duration)
    {
        FadeScreen.gameObject.SetActive(true);
        LeanTween.alphaCanvas(FadeScreen, 1f, duration);
    }

    public void FadeToGame(float duration)
    {
        LeanTween.alphaCanvas(FadeScreen, 0f, duration).setOnComplete(() => FadeScreen.gameObject.SetActive(false));
    }

    #endregion

    #region Canvases

    public void ShowCanvasItemFound(HeroItem item)
    {
        CanvasItemFound.Show(item);
    }

    public bool CanvasItemFoundVisible()
    {
        return CanvasItemFound.IsVisible;
    }

    public void ShowConfirmationPanel(string description, UnityAction onYes)
    {
        CanvasConfirmation panel = ResourcesManager.Instance.Instantiate<CanvasConfirmation>(ResourcesCollection.UI, ResourcesUI.CanvasConfirmation);
        panel.Initialize(description, onYes, null);
    }

    #endregion
}
