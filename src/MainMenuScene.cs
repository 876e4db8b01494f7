/*
 * Drives the main menu scene. On Start it fades in from black, binds the gem counter to
 * PlayerGameplay's GemsModified event, shows the lock panels for the classic and hardcore modes,
 * and starts the menu music. The static Instance lets other scripts, such as ShopPanel, reach its
 * fields. Each button handler first checks UIManager.IsInteractable. It then swaps between the
 * main, collection and classic button groups, instantiates a canvas and registers its close method
 * with BackbtnManager, or loads another scene. Unlocking a mode spends gems, and a failed purchase
 * plays a shake and a text animation behind a short click lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class MainMenuScene : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so other scripts can reach the menu from their own Start; if several
	/// instances wake, the last one assigned is kept.
	/// </summary>
	public static MainMenuScene Instance;
	public GameplayDatas Datas;
	public TextMeshProUGUI TextGem;
	public RectTransform ChestPlaceHolder;
	public GameObject PrefabShopCanvas;
	public GameObject PrefabLeaderInventoryCanvas;
	public GameObject PrefabEnemyInventoryCanvas;
	public GameObject PrefabItemInventoryCanvas;
	public GameObject NoSlotPopup;
	public GameObject CanvasOptions;
	public GameObject NotifCollection;
	public Button ButtonOption, ButtonDaily, ButtonTeams, ButtonShop, ButtonHeroes, ButtonClassic, ButtonAdventures, ButtonHowToPlay;
	public GameObject ClassicModeLockPanel;
	public GameObject HardcoreModeLockPanel;
	public Transform ClassicLockItem;
	public Transform HardcoreLockItem;
	public TextMeshProUGUI TextClassicModePrice;
	public TextMeshProUGUI TextHardcoreModePrice;
	public TextMeshProUGUI TextTimerDaily;
	public MacroTutorial Tutorial;
	public HeroDisplayer HeroDisplay;
	public GameObject MainCanvas;
	public Transform ParentButtonsMain;
	public Transform ParentButtonsCollection;
	public Transform ParentButtonsClassic;
	public GameObject RunEffectCanvasPrefab;
	/// <summary>
	/// The unlock state lives on PlayerGameplay, not on this object, and the click handlers write
	/// it there directly.
	/// </summary>
	public bool ClassicModeUnlocked => PlayerGameplay.Instance.ClassicModeUnlocked;
	public bool HardcoreModeUnlocked => PlayerGameplay.Instance.HardcoreModeUnlocked;
	public CanvasGroup BigScroll;
	/// <summary>
	/// True for 0.5 seconds after a failed unlock attempt; clicks on a locked mode during that time
	/// are ignored, so the shake and text animations don't stack.
	/// </summary>
	private bool m_errorAnimLock;
	public GameObject CrossPromoSplashScreen;
	public CanvasOptions OptionMenu;
	/// <summary>
	/// Kept so a second Escape press hides the open quit dialog instead of opening another one.
	/// </summary>
	private CanvasConfirmation m_quitConfirmation;
    /// <summary>
    /// Created on the first shop click and reused while it exists; once the object is destroyed,
    /// Unity's null check passes again and a new shop is built on the next click.
    /// </summary>
    private GameObject m_shopCanvas;

    private void Awake()
	{
		MainMenuScene.Instance = this;
	}
    
    void Start()
	{
		// The screen starts black and fades back in over 0.2 seconds.
		CanvasLoading.Instance.SetBlack();
		CanvasLoading.Instance.UnFade(0.2f);
		// ShowCredits is a one-shot request: it is cleared before the credits open, so a later
		// return to the menu doesn't reopen them.
		if(PlayerGameplay.Instance.ShowCredits)
		{
			PlayerGameplay.Instance.ShowCredits = false;
			OptionMenu.OnClickCredits();
		}
        SaveManager.Instance.CurrentRunSave = null;

        // Shows the current count now, then subscribes so later changes update the text; OnDestroy
        // removes the handler.
        UpdateGems((int)PlayerGameplay.Instance.Gems);
		PlayerGameplay.Instance.GemsModified += UpdateGems;
		ButtonHowToPlay.onClick.AddListener(() => ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasHowToPlayMenu));
		Tutorial.Initialize();
        
        ClassicModeLockPanel.SetActive( !ClassicModeUnlocked );
        HardcoreModeLockPanel.SetActive( !HardcoreModeUnlocked );
        // These displayed prices must match the amounts checked and removed in
        // OnClickClassicNormal (1000) and OnClickClassicHardCore (2000).
        TextClassicModePrice.text = 1000.ToString();
        TextHardcoreModePrice.text = 2000.ToString();
        HeroDisplay.UpdateHeroes();
        // Clears the mode flags on entering the menu; OnClickClassicHardCore sets IsHardCore back
        // to true right before loading TeamBuilding.
        PlayerGameplay.Instance.IsHardCore = false;
        PlayerGameplay.Instance.IsTest = false;

		DailyRewardManager.Instance.OnSceneLoad();
        VersionUpdate.Instance.CheckChangement();
		RefreshPastille();
        SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);
		// The cross-promo splash is scheduled only when TutorialStep equals int.MaxValue.
		if (PlayerGameplay.Instance.TutorialStep == int.MaxValue)
			StartCoroutine(CheckIntroThenCrossPromo());
	}

	IEnumerator CheckIntroThenCrossPromo()
	{
		// Holds the splash back until the GameStartScreen object is inactive, so the two never
		// show together.
		yield return new WaitUntil(() => !GameStartScreen.Instance.gameObject.activeSelf);
		CrossPromoSplashScreen.SetActive(true);
	}

    public void RefreshPastille()
    {
        StartCoroutine(RefreshPastilleRoutine());
    }
    /// <summary>
    /// GetComponentsInChildren is called without includeInactive, so it finds only active
    /// indicators; a button group hidden at this moment is skipped, which is why the collection
    /// handlers refresh again after showing their group.
    /// </summary>
    private IEnumerator RefreshPastilleRoutine()
    {
        foreach (PastilleBtnIndicator pastilleIndicators in ParentButtonsMain.GetComponentsInChildren<PastilleBtnIndicator>())
        {
            pastilleIndicators.Refresh();
        }
        foreach (PastilleBtnIndicator pastilleIndicators in ParentButtonsCollection.GetComponentsInChildren<PastilleBtnIndicator>())
        {
            pastilleIndicators.Refresh();
        }
        foreach (PastilleBtnIndicator pastilleIndicators in ParentButtonsClassic.GetComponentsInChildren<PastilleBtnIndicator>())
        {
            pastilleIndicators.Refresh();
        }
        // All the work runs before this yield; the wait only ends the coroutine after the frame.
        yield return new WaitForEndOfFrame();
    }
    private void OnDestroy()
	{
		// Without this, the PlayerGameplay singleton would keep calling UpdateGems on a destroyed
		// menu.
		PlayerGameplay.Instance.GemsModified -= UpdateGems;
	}


	public void ClickOptions()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		CanvasOptions.SetActive(true);
		// Lets the back button close the options canvas through its BackToGame method.
		BackbtnManager.Instance.RegisterBackAction(CanvasOptions.GetComponent<CanvasOptions>().BackToGame);
	}
	
	public void ClickCheat()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		PlayerGameplay.Instance.AddGems(1000, true);
		PlayerGameplay.Instance.AddCrowns(1);
	}
	IEnumerator ErrorAnimLockDelay()
	{
		// Sets the lock, waits half a second of scaled time, then releases it; every failed unlock
		// attempt starts one of these.
		m_errorAnimLock = true;
		yield return new WaitForSeconds(0.5f);
		m_errorAnimLock = false;
	}
	public void ClickAdventure()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		PlayerGameplay.Instance.IsHardCore = false;
        GameTools.LoadScene("ChooseAdventure");
	}
	public void OnClickShowShop()
	{
        if (!UIManager.Instance.IsInteractable)
            return;
        if (m_shopCanvas == null)
        {
            // Built and initialized only once; its ApplyClose becomes the back action.
            m_shopCanvas = Instantiate(PrefabShopCanvas);
            m_shopCanvas.GetComponent<ShopCanvas>().Initialize();
            BackbtnManager.Instance.RegisterBackAction(m_shopCanvas.GetComponent<ShopCanvas>().ApplyClose);
        }
        // The main canvas is hidden on every shop click, even when the shop canvas already
        // existed.
        MainCanvas.SetActive(false);
    }
	public void OnClickDaily()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		DailyRewardManager.Instance.ClickDailyReward();
	}
	
	public void OnClickShowLeader()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		// Instantiating through the component clones the whole prefab and returns the copy's
		// ClassInventoryCanvas, whose ApplyClose is registered as the back action.
		var canvas = Instantiate(PrefabLeaderInventoryCanvas.GetComponent<ClassInventoryCanvas>());
		BackbtnManager.Instance.RegisterBackAction(canvas.ApplyClose);
	}
	public void ShowNoSlotPopup()
	{
		Instantiate(NoSlotPopup);
	}
	
	/// <summary>
	/// Loads the CanvasConfirmation UI resource. With isChoice it wires both actions through
	/// Initialize; otherwise InitializeOk receives only actionYes, and actionNo is ignored.
	/// Example: OnPressBackAndroid passes "QUIT_GAME_ASK", true and QuitGame, so the dialog's yes
	/// action quits.
	/// </summary>
	public static CanvasConfirmation ShowConfirmationPanel(string description, bool isChoice = false, UnityAction actionYes = null, UnityAction actionNo = null)
	{
		CanvasConfirmation panel = ResourcesManager.Instance.Instantiate<CanvasConfirmation>(ResourcesCollection.UI, ResourcesUI.CanvasConfirmation);
		if (isChoice) panel.Initialize(description, actionYes, actionNo);
		else panel.InitializeOk(description, actionYes);
		return panel;
	}

	/// <summary>
	/// Always a two-action dialog, built from the DailyChestPubPopup resource, with "+" and the
	/// daily reward amount as extra text; an amount of 50 shows "+50".
	/// </summary>
	public static void ShowDailyConfirmation(string description, UnityAction actionYes = null, UnityAction actionNo = null)
	{
		CanvasConfirmation panel = ResourcesManager.Instance.Instantiate<CanvasConfirmation>(ResourcesCollection.UI, ResourcesUI.DailyChestPubPopup);
		panel.Initialize(description, actionYes, actionNo);
		panel.SetAdditionalText("+" + DailyRewardManager.Instance.DailyRewardAmount);
	}

	public void ClickTeams()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
        GameTools.LoadScene("TeamsShop");
	}
	
	void UpdateGems(int value)
	{
		TextGem.text = value.ToString();
	}
	
	public void OnClickCollection()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		// Swaps the main buttons for the collection buttons; OnClickCollectionBack, registered
		// here as the back action, reverses the swap.
		ParentButtonsCollection.gameObject.SetActive(true);
		ParentButtonsMain.gameObject.SetActive(false);
		BackbtnManager.Instance.RegisterBackAction(OnClickCollectionBack);
		// Runs after the collection group is made active, because inactive indicators would not be
		// found.
		StartCoroutine(DelayCheckCollectionPastille());
	}

	IEnumerator DelayCheckCollectionPastille()
    {
		foreach (PastilleBtnIndicator pastilleIndicators in ParentButtonsCollection.GetComponentsInChildren<PastilleBtnIndicator>())
		{
			pastilleIndicators.Refresh();
		}
		yield return new WaitForEndOfFrame();
	}

    /// <summary>
    /// Starts a 0.2-second fade, waits the same 0.2 seconds, then runs the action, so the new
    /// canvas appears while the screen is faded.
    /// </summary>
    private IEnumerator FadeTo(System.Action action)
    {
        CanvasLoading.Instance.Fade(0.2f);
        yield return new WaitForSeconds(0.2f);
        action?.Invoke();
    }
	public void OnClickBestiary()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
        // Interaction is switched off before the delayed open, so no other menu button acts during
        // the fade.
        UIManager.Instance.SetInteractable(false);
		StartCoroutine(FadeTo(OpenBestiary));
	}
    private void OpenBestiary()
    {
        var canvas = Instantiate(PrefabEnemyInventoryCanvas.GetComponent<EnemiesInventory>());
        BackbtnManager.Instance.RegisterBackAction(canvas.ApplyClose);
    }

    public void OnClickArmory()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
        UIManager.Instance.SetInteractable(false);
        StartCoroutine(FadeTo(OpenArmory));
    }
    private void OpenArmory()
    {
        CanvasLoading.Instance.Fade(0.2f);
        var canvas = Instantiate(PrefabItemInventoryCanvas.GetComponent<ItemsInventory>());
        BackbtnManager.Instance.RegisterBackAction(canvas.ApplyClose);
    }
    public void OnClickCollectionBack()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		ParentButtonsCollection.gameObject.SetActive(false);
		ParentButtonsMain.gameObject.SetActive(true);
		// The main group is active again, so its indicators can be refreshed now.
		RefreshPastille();
	}

	public void OnClickClassicHardCore()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
        // Locked: try to buy for 2000 gems. With 2500 gems the mode unlocks, its lock panel hides
        // and 500 gems remain. With 1500 gems the lock item shakes, the price text plays a
        // 2-second error animation, and m_errorAnimLock blocks further clicks for 0.5 seconds.
        if (!HardcoreModeUnlocked)
        {
            if (m_errorAnimLock)
                return;
            if (PlayerGameplay.Instance.Gems >= 2000)
            {
                PlayerGameplay.Instance.HardcoreModeUnlocked = true;
                HardcoreModeLockPanel.SetActive(false);

                PlayerGameplay.Instance.RemoveGems(2000);
            }
            else
            {
                BaseGameEvent.ShakeItemBig(HardcoreLockItem, this);
                StartCoroutine(BaseGameEvent.TextErrorAnim(TextHardcoreModePrice, 2f, Color.white));
                StartCoroutine(ErrorAnimLockDelay());
            }
		}
		else
		{
            // Unlocked: clears any chosen adventure and marks the run as hardcore before
            // TeamBuilding loads.
            AdventureManager.Instance.CurrentAdventure = null;
            PlayerGameplay.Instance.IsHardCore = true;
			GameTools.LoadScene("TeamBuilding");
		}
	}
	
	public void OnGenericBack()
	{
		BackbtnManager.Instance.OnBack();
	}

	public void OnClickClassicBack()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		// Same effect as OnClickClassicDailyBack: hides the classic group and shows the main
		// buttons again.
		ParentButtonsClassic.gameObject.SetActive(false);
		ParentButtonsMain.gameObject.SetActive(true);
	}
	
	public void OnClickClassicDailyBack()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
		ParentButtonsClassic.gameObject.SetActive(false);
		ParentButtonsMain.gameObject.SetActive(true);
	}

	public void OnClickClassicNormal()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
        if (!ClassicModeUnlocked)
        {
            if (m_errorAnimLock)
                return;
			// Analytics is sent before RemoveGems, so it records the gem count from before the
			// purchase.
			if (PlayerGameplay.Instance.Gems >= 1000)
			{
				// UNLOCK CLASSIC
                AnalyticsTool.UnlockClassic(PlayerGameplay.Instance.Crowns, PlayerGameplay.Instance.TimePlayed, PlayerGameplay.Instance.LeadersUnlocked.Count, (int)PlayerGameplay.Instance.Gems, PlayerGameplay.Instance.GemsSinceInstall);
                PlayerGameplay.Instance.ClassicModeUnlocked = true;
                ClassicModeLockPanel.SetActive(false);
                PlayerGameplay.Instance.RemoveGems(1000);
            }
            else
            {
                BaseGameEvent.ShakeItemBig(ClassicLockItem, this);
                StartCoroutine(BaseGameEvent.TextErrorAnim(TextClassicModePrice, 2f, Color.white));
                StartCoroutine(ErrorAnimLockDelay());
            }
		}
		else
		{
			PlayerGameplay.Instance.IsHardCore = false;
			AdventureManager.Instance.CurrentAdventure = null;
			GameTools.LoadScene("TeamBuilding");
		}
	}

	public void OnClickClassicDaily()
	{
		if (!UIManager.Instance.IsInteractable)
			return;

		var date = PlayerGameplay.GetUTC7Date();
		var infos = AdventureManager.Instance.DailyChallengeAdventure;
        // On a new day, every achievement of the daily challenge's adventure state goes back to
        // Locked with both counters at zero.
        if (PlayerGameplay.Instance.IsNewDay)
        {
            var stateData = AchievementsManager.Instance.GetAdventureState(infos.LevelIndex, true);
            for (int a = 0; a < stateData.Achievements.Count; ++a)
            {
                var ach = stateData.Achievements[a];
                ach.CompletionState = SuccessState.Locked;
                ach.TempAchievementCount = 0;
                ach.AchievementCount = 0;
            }
        }
        // The year, month and day drop the time of day, so the next date is midnight of the
        // following day; a date on the 31st rolls over to the 1st of the next month through
        // AddDays.
        PlayerGameplay.Instance.NextDailyChallengeDate = new System.DateTime(date.Year, date.Month, date.Day).AddDays(1);
        RefreshPastille();
		// Saves after the new date is set, so the next daily date is stored.
		SaveManager.Instance.SaveGlobal();
		
		PlayerGameplay.Instance.IsHardCore = false;
		// A seed of -1 makes PrepareAdventureScene.Initialize take the classes from the player's
		// composition instead of the adventure's.
		infos.Seed = -1;

		// With run effects, the effect canvas opens and the back action destroys it; without them,
		// the adventure starts at once and the back action returns to the main buttons.
		if (infos.RunEffects.Count > 0)
        {
            BackbtnManager.Instance.RegisterBackAction(OnDailyRunEffectBack);
            _canvasRunEffect = Instantiate( RunEffectCanvasPrefab );
            var script = _canvasRunEffect.GetComponent<CanvasRunEffectAventure>();
            script.Initialize(infos, false);
        }
        else
        {
            BackbtnManager.Instance.RegisterBackAction(OnClickClassicBack);
            ChooseAdventureScene.StartAdventure(infos);
        }
    }

    /// <summary>
    /// Holds the run-effect canvas created in OnClickClassicDaily, so OnDailyRunEffectBack can
    /// destroy it.
    /// </summary>
    private GameObject _canvasRunEffect;
    private void OnDailyRunEffectBack()
    {
        Destroy(_canvasRunEffect);
    }

    public void OnClickClassicMenu()
	{
		if (!UIManager.Instance.IsInteractable)
			return;
        ChooseAdventureScene.UnlockRunEffect();
		// Swaps the main buttons for the classic buttons; the registered OnClickClassicBack
		// reverses the swap.
		ParentButtonsClassic.gameObject.SetActive(true);
		ParentButtonsMain.gameObject.SetActive(false);
		BackbtnManager.Instance.RegisterBackAction(OnClickClassicBack);
	}
	
	void OnPressBackAndroid()
	{
		// Pressing Escape while the quit dialog is open hides it; otherwise it opens a yes/no
		// dialog.
		if (m_quitConfirmation != null)
			m_quitConfirmation.Hide();
		else
			m_quitConfirmation = ShowConfirmationPanel("QUIT_GAME_ASK", true, QuitGame);
	}
	
	void QuitGame()
	{
        Debug.Log("QUIT APPLICATION");
		Application.Quit();
	}
	private void Update()
	{
		// Escape reaches the quit prompt only while BackbtnManager holds no back action.
		if (Input.GetKeyDown (KeyCode.Escape) && BackbtnManager.Instance.IsBackEmpty)
			OnPressBackAndroid();
	}
}
