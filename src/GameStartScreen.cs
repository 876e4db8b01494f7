/*
 * Plays the main menu intro cinematic, then leads either to the menu or to the first tutorial run.
 * CinematicRoutine plays the SpriteAnimation phases in order and runs a matching end routine after
 * a phase, which here is only the title after phase 0. It then runs the scripted coroutines one by
 * one, using m_scriptedPhasePlaying and m_canProceed as a handshake with each. Taps go through
 * NextPhase, which shows a hint, advances past the title, or starts SkipRoutine to jump to the end
 * state. On tutorial step 0, OnClickStartTuto builds a new run from the first adventure and loads
 * the gameplay scene.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System;
public class GameStartScreen : MonoBehaviour {

    [Header("Cinematic Phases")]
    [Space(5)]
    public SpriteAnimation[] Phases;

    [Header("Title Elements")]
    [Space(5)]
    public CanvasGroup TitlePanel;
    public CanvasGroup LogoTitle;
    public CanvasGroup TextContinue;
    public CanvasGroup BlackBandTitle;
    public GameObject Clickable;

    [Header("Menu Elements")]
    [Space(5)]
    public CanvasGroup MenuPanel;
    public GameObject TutoCanvas;

    public ActorViewStandAlone KingView;
    public ActorViewStandAlone KingScrollView;
    public ActorViewStandAlone WarriorView;
    
    public GameObject KingScrollZoom;
    public CanvasGroup TutoClick;
    public CanvasGroup TapToContinue;

    /// <summary>
    /// Filled in Initialize. Each IEnumerator in these lists can be iterated only once, so the
    /// cinematic cannot be replayed without rebuilding them.
    /// </summary>
    List<IEnumerator> m_onEndPhases = new List<IEnumerator>();
    List<IEnumerator> m_scriptedPhases = new List<IEnumerator>();
    /// <summary>
    /// Paired with m_scriptedPhases by index. A scripted phase past the end of this list, such as
    /// RemoveBlackBands, has no end action.
    /// </summary>
    List<Action> m_onEndScriptedPhases = new List<Action>();

	public static GameStartScreen Instance;

	Coroutine m_cinematic;
    bool m_clicked = false;
    Vector3 m_kingPosition;
    bool m_canSkip;
    bool m_titleClick;
    int m_currentPhaseIndex;
    bool m_scriptedPhasePlaying = false;
    bool m_canProceed = false;
    bool m_tapOnce = false;
    /// <summary>
    /// True while the title waits for its tap, so NextPhase skips the hint and advances the title
    /// instead.
    /// </summary>
    bool m_tapSkipDiactivated = false;
    /// <summary>
    /// Every tracked sound instance is stopped with fade-out when the intro is skipped.
    /// </summary>
    List<EventInstance> m_soundInstances;

	private void Awake()
	{
		// A second screen destroys itself at once, so Instance keeps pointing to the first one.
		if(Instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		Instance = this;
	}

    private void Start()
	{
        // The intro plays only while ShowIntro is set; clearing it here keeps it from playing on a
        // later Start.
        if(!PlayerGameplay.Instance.ShowIntro)
        {
            gameObject.SetActive(false);
			return;
        }
        
        PlayerGameplay.Instance.ShowIntro = false;

		Initialize();
		m_cinematic = StartCoroutine(CinematicRoutine());
	}

	void Initialize()
	{
		m_soundInstances = new List<EventInstance>();

		m_currentPhaseIndex = 0;
		m_onEndPhases.Clear();
		m_onEndPhases.Add(ShowTitle());

		m_scriptedPhases.Add(KingAnim());
		m_onEndScriptedPhases.Add(KingEnd);

		// Only tutorial step 0 gets the scroll scene. Other players get the menu, which
		// RemoveBlackBands fades in.
		if(PlayerGameplay.Instance.TutorialStep == 0)
		{
			m_scriptedPhases.Add(KingScrollAnim());
			m_onEndScriptedPhases.Add(KingScrollEnd);
		}
		else 
			TutoCanvas.SetActive(false);

		m_scriptedPhases.Add(RemoveBlackBands());

		MenuPanel.alpha = 0;
		// The rest position is captured before the king is moved 1 unit to the left, so KingAnim
		// can walk him back to it.
		m_kingPosition = KingView.transform.position;
		KingView.transform.position += new Vector3(-1f, 0f, 0f);
		
		MenuPanel.interactable = false;
		TapToContinue.alpha = 0;
		// The screen is kept awake during the cinematic; the system setting is restored when the
		// cinematic ends or is skipped.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	protected IEnumerator CinematicRoutine()
	{
        CanvasLoading.Instance.SetBlack();
        CanvasLoading.Instance.UnFade(0.2f);

        SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);
        SoundsManager.PlayMusic("event:/MUSIC/MUS_Intro_01", false, false, true);
		// Music changes are locked until the cinematic ends or is skipped, so the intro track is not replaced mid-cinematic.
		SoundsManager.CanChangeMusic = false;

        m_soundInstances.Add(SoundsManager.PlaySound("event:/SFX/SplashScreen/SFX_Intro_Part1_01"));
		
        m_canSkip = true;

		for (int i = 0; i < Phases.Length; ++i)
		{
            m_currentPhaseIndex = i;

			SetActivePhase(i);

			while (Phases[i].IsPlaying)
			{
				yield return new WaitForEndOfFrame();
			}

			// Only indices that have an end routine run one; with a single entry, only the title
			// follows phase 0.
			if(i < m_onEndPhases.Count)
				yield return m_onEndPhases[i];
		}

		for (int i = 0; i < m_scriptedPhases.Count; ++i)
		{
			m_scriptedPhasePlaying = true;
			m_canProceed = true;

			// The phase runs as its own coroutine. This loop waits until that coroutine clears
			// m_scriptedPhasePlaying and m_canProceed is true.
			StartCoroutine(m_scriptedPhases[i]);
			
			while(m_scriptedPhasePlaying || !m_canProceed)
			{
				yield return new WaitForEndOfFrame();
			}

			if(i < m_onEndScriptedPhases.Count)
				m_onEndScriptedPhases[i]();

			m_scriptedPhasePlaying = false;
		}
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		SoundsManager.CanChangeMusic = true;
		gameObject.SetActive(false);
	}

    protected IEnumerator ShowTitle()
    {
		// Skipping is blocked while the title is up, so the tap instead goes through the
		// m_titleClick branch of NextPhase.
		m_canSkip = false;
        m_titleClick = true;
        m_tapSkipDiactivated = true;
        m_currentPhaseIndex = 0;

        TitlePanel.gameObject.SetActive(true);

        float localY = LogoTitle.transform.localPosition.y;
        LogoTitle.transform.localPosition += new Vector3(0f, 10f, 0f);
        float targetAlpha = BlackBandTitle.alpha;
        BlackBandTitle.alpha = 0;

        LeanTween.alphaCanvas(BlackBandTitle, targetAlpha, 0.3f).setEaseOutSine();

		yield return new WaitForSeconds(0.2f);
        m_soundInstances.Add(SoundsManager.PlaySound("event:/SFX/SplashScreen/SFX_Splashscreen_KingCrusher_01"));
        LeanTween.alphaCanvas(LogoTitle, 1f, 0.3f).setEaseOutSine();
        LeanTween.moveLocalY(LogoTitle.gameObject, localY, 0.5f).setEaseOutSine();
        LeanTween.alphaCanvas(TextContinue, 1f, 0.2f).setEaseOutSine().setDelay(0.5f);

        yield return new WaitForSeconds(0.5f);

        // Waits for NextPhase to increment the index, which happens only on a tap while
        // m_titleClick is set.
        while(m_currentPhaseIndex == 0)
            yield return new WaitForEndOfFrame();

        m_canSkip = true;

        LeanTween.alphaCanvas(TitlePanel, 0f, 0.4f);
		yield return new WaitForSeconds(0.4f);
	}

	protected IEnumerator ShowUI()
	{
		LeanTween.alphaCanvas(MenuPanel, 1f, 0.4f);
		MenuPanel.interactable = true;

        yield return new WaitForSeconds(0.4f);
	}

	protected IEnumerator RemoveBlackBands()
	{
		// Scales phase 1 up to 1.5 over 0.4 s before hiding it, so Phases must hold at least two
		// entries.
		LeanTween.scale(Phases[1].gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.4f).setEaseInSine();

		yield return new WaitForSeconds(0.4f);

		// Returning players get the menu faded in here; tutorial step 0 players get the scroll
		// scene instead.
		if (PlayerGameplay.Instance.TutorialStep != 0)
			yield return ShowUI();

		m_scriptedPhasePlaying = false;
		Phases[1].gameObject.SetActive(false);
	}

	protected IEnumerator KingAnim()
	{
		m_canProceed = false;
		KingView.SetState("WalkCycle");

		// Walks right at 0.5 units per second, so the 1 unit offset from Initialize takes about
		// two seconds. The loop also stops as soon as a skip clears m_scriptedPhasePlaying.
		while(m_kingPosition.x - KingView.transform.position.x > 0.01f && m_scriptedPhasePlaying)
		{
			float speed = 0.5f * Time.deltaTime;
			KingView.transform.position += new Vector3(speed, 0f, 0f);

			if(m_kingPosition.x - KingView.transform.position.x < 0.01f)
			{
				KingEnd();
				break;
			}

			yield return new WaitForEndOfFrame();
		}

		m_canProceed = true;

		// The jump and its one second pause are left out when the phase was cancelled.
		if(m_scriptedPhasePlaying)
		{
			KingView.SetState("Idle");
			KingView.PlayAction("Jump", false);

			yield return new WaitForSeconds(1f);
		}

		m_scriptedPhasePlaying = false;
	}

	/// <summary>
	/// Snaps the king to his rest position and idle state; used at the normal end of the walk and
	/// by SkipRoutine.
	/// </summary>
	protected void KingEnd()
	{
		KingView.transform.position = m_kingPosition;
		KingView.EndAction();
		KingView.SetState("Idle");
	}

    protected IEnumerator KingScrollAnim()
    {
		TutoCanvas.SetActive(true);

        if (PlayerGameplay.Instance.TutorialStep == 0)
        {
            WarriorView.gameObject.SetActive(true);

            LeanTween.moveLocalY(WarriorView.gameObject, -0.4f, 1f);

            yield return new WaitForSeconds(1f);

            KingScrollView.SetState("IdleFull");
            KingScrollView.PlayAction("OpenScroll", false);
            m_soundInstances.Add(SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Wanted_apparition_01"));

            yield return new WaitForSeconds(0.25f);

            KingScrollZoom.SetActive(true);
            KingScrollZoom.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            LeanTween.alpha(KingScrollZoom, 1f, 0.3f).setEaseOutSine();

            yield return new WaitForSeconds(0.3f);
        }
        else
            TutoCanvas.SetActive(false);
        
        m_scriptedPhasePlaying = false;
    }

    /// <summary>
    /// Forces the final state of KingScrollAnim, so the scroll screen is correct whether the
    /// animation finished or was skipped. It then makes TutoClick visible and clickable.
    /// </summary>
    protected void KingScrollEnd()
    {
        KingScrollView.gameObject.SetActive(false);
        KingScrollZoom.SetActive(true);

        WarriorView.transform.SetLocalY(-0.4f);

		TutoClick.interactable = true;
		TutoClick.blocksRaycasts = true;
        LeanTween.alphaCanvas(TutoClick, 1, 0.2f);
    }

	/// <summary>
	/// Stops a phase on its last sprite. An index past the end, as after the last phase, is
	/// ignored.
	/// </summary>
	protected void SetEndPhase(int index)
	{
		if(index >= Phases.Length)
			return;

		Phases[index].IsPlaying = false;
		Phases[index].SetSprite(Phases[index].Sprites.Length - 1);
	}

	/// <summary>
	/// Only the active phase object stays enabled.
	/// </summary>
	protected void SetActivePhase(int activePhase)
	{
		if (activePhase >= Phases.Length)
			return;

		for (int i = 0; i < Phases.Length; ++i)
		{
			Phases[i].gameObject.SetActive(i == activePhase);
		}

		Phases[activePhase].IsPlaying = true;
	}

	public void NextPhase()
	{
        // Outside the title, a first tap only shows the tap-to-continue hint for about 1.25 s. A
        // second tap while the hint is up falls through to the skip.
        if(!m_tapSkipDiactivated && !m_tapOnce)
        {
            m_tapOnce = true;
            LeanTween.alphaCanvas(TapToContinue, 2f, 0.25f);
            StartCoroutine(CloseTapToContinue());
            return;
        }
        else if(m_titleClick)
        {
            m_tapSkipDiactivated = false;
            m_currentPhaseIndex++;
            m_titleClick = false;

            m_soundInstances.Add(SoundsManager.PlaySound("event:/SFX/SplashScreen/SFX_Intro_Part2_02"));
        }

		if (!m_canSkip)
			return;

        m_titleClick = false;
		m_canSkip = false;
        StartCoroutine(SkipRoutine());
	}

    /// <summary>
    /// Re-arms the hint after it has faded out, so a later tap shows it again.
    /// </summary>
    private IEnumerator CloseTapToContinue()
    {
        yield return new WaitForSeconds(1f);
        LeanTween.alphaCanvas(TapToContinue, 0f, 0.25f);
        yield return new WaitForSeconds(0.25f);
        m_tapOnce = false;
    }

    private IEnumerator SkipRoutine()
    {
		// Music is unlocked first because CinematicRoutine locked it and, once stopped, never
		// reaches its own unlock.
		SoundsManager.CanChangeMusic = true;
		SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);

        foreach(EventInstance i in m_soundInstances)
            i.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        CanvasLoading.Instance.Fade(0.2f);
        yield return new WaitForSeconds(0.2f);
        
        CanvasLoading.Instance.UnFade(0.2f);

        m_currentPhaseIndex++;

        // Clearing the flag makes any scripted coroutine still running, such as KingAnim, leave
        // its loop, because stopping m_cinematic does not stop the coroutines it started.
        m_scriptedPhasePlaying = false;
        SetEndPhase(m_currentPhaseIndex);

        Phases[0].gameObject.SetActive(false);
		Phases[1].gameObject.SetActive(false);
		TitlePanel.gameObject.SetActive(false);

		StopCoroutine(m_cinematic);
        KingEnd();

		// The bands are removed, and the menu is shown for returning players, before the tutorial
		// branch below.
		yield return StartCoroutine(RemoveBlackBands());
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        if (PlayerGameplay.Instance.TutorialStep == 0)
        {
            yield return KingScrollAnim();
            KingScrollEnd();
        }
        else
        {
			TutoCanvas.SetActive(false);
			Clickable.SetActive(false);
			TutoClick.gameObject.SetActive(false);
		}

		gameObject.SetActive(false);
    }

    public void OnClickStartTuto()
    {
        if (m_clicked)
            return;
        m_clicked = true;

        // Started on MainMenuScene so the routine keeps running after this screen deactivates
        // itself at the end of the cinematic.
        MainMenuScene.Instance.StartCoroutine(StartTutorialRoutine());
    }

    private IEnumerator StartTutorialRoutine()
    {
        WarriorView.PlayAction("Ulti", false);
        SoundsManager.PlaySound("event:/SFX/Player/Soldier/SFX_LongLiveTheKing_01");

        LeanTween.alpha(KingScrollZoom, 0f, 0.4f).setEaseOutSine();

        TutoClick.interactable = false;
		TutoClick.blocksRaycasts = false;
        LeanTween.alphaCanvas(TutoClick, 0, 0.3f);

        yield return new WaitForSeconds(0.94f);

        LeanTween.moveLocalY(WarriorView.gameObject, -1.2f, 1f);

        yield return new WaitForSeconds(0.5f);

        CanvasLoading.Instance.Fade(0.2f);
        yield return new WaitForSeconds(0.2f);

        this.StartScene();
    }

    private void StartScene()
    {
        AdventureInformation adventure = AdventureManager.Instance.Adventures[0];
        AdventureManager.Instance.CurrentAdventure = adventure;

        // The global save is written before the new run save replaces CurrentRunSave.
        SaveManager.Instance.SaveGlobal();

        SaveManager.Instance.CurrentRunSave = new com.pelnerix.dts.RunSave();
        // Worlds holds numbers counted from 1, so a first world of 1 gives WorldIndex 0.
        SaveManager.Instance.CurrentRunSave.WorldIndex = adventure.Worlds[0] - 1;
        SaveManager.Instance.CurrentRunSave.WorldDifficulty = adventure.WorldDifficulty;
        SaveManager.Instance.CurrentRunSave.ItemsPowerPool = adventure.ItemsPowerPool;
        foreach (var runEffectType in adventure.RunEffects)
        {
            // Run effects are stored as their integer enum values.
            SaveManager.Instance.CurrentRunSave.RunEffectIndexes.Add((int)runEffectType);
        }

        BackbtnManager.Instance.DePopBackAction();

        PlayerGameplay.Instance.SetComposition(adventure.Composition);
        PlayerGameplay.Instance.InitializeHeroes();

        SceneManager.LoadScene("MainGameplay");
    }
}
