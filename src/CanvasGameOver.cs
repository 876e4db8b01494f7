/*
 * Runs the end-of-run screen as a chain of coroutines and button handlers. Open fades the screen
 * in and plays a victory animation on a win. An adventure victory then shows achievements and
 * continues through ClickAchievements; any other outcome goes straight to counting gems.
 * ShowGemsWon lays out an icon per enemy, flies a gem per encounter and credits the total once
 * every AddGem coroutine has finished. ClickNextGems moves to the leader panel, where AddXp awards
 * XP per encounter, GiveLeaderLevel applies level-ups and ClickNextLeader saves and leaves. The
 * shared m_speedFactor shortens waits when a button is pressed mid-animation, and rewarded videos
 * can double gems or replay XP.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameOver : MonoBehaviour {
    public TextMeshProUGUI TextGem;
    /// <summary>
    /// This is a property, so each read builds a fresh orange colour, while the good and neutral
    /// colours are mutable static fields.
    /// </summary>
    public static Color32 ColorBadModifier {
        get {
            return new Color32(240, 100, 20, 255);
        }
    }
    public static Color32 ColorGoodModifier = Color.green;
    public static Color32 ColorNeutralModifier = Color.white;

    public Transform EnemiesListParent;
    public GameObject PrefabLittleGem;
    public GameObject PrefabXP;
    public Image ImageGems;
    public GameObject ParentPanelAchievements;
    public GameObject ParentPanelGems;
    public GameObject ParentPanelLeader;
    public Transform ParentGemsXP;

    public GameObject PrefabMobPhysic;

    public List<LeaderXPUpgradeUI> LeadersUI;

    public Button ButtonDoubleGems;
    public Button ButtonDoubleXP;
    public CanvasGroup ImageWin;
    public CanvasGroup ImageLose;
    public ActorViewUIStandAlone ImageWinShine;
    public CanvasGroup GameOverScreen;

    public GameObject Root;

    public float Space = 15;
    public float SpaceY = 30;

    [Header("NewAnim")]
    [Space(5)]
    public GameObject MobIconPrefab;
    public Sprite IconMob;
    public Sprite IconBoss;
    public CanvasGroup ScrollPanel;
    public CanvasGroup GemButtons;
    public CanvasGroup GemVisual;
    public CanvasGroup LeaderButtons;

    private bool m_victory;
    /// <summary>
    /// Gems from encounters only. AddGem sums them, and they are credited to the player once all
    /// gem animations have ended.
    /// </summary>
    private int m_gemsWonEncounters;
    /// <summary>
    /// Number of AddGem coroutines still in flight. ShowGemsWon waits for it to reach zero before
    /// crediting.
    /// </summary>
    private int m_animationsRunning;
    /// <summary>
    /// Gems reported by the achievements panel. It stays zero unless the adventure-victory path ran
    /// ShowAchievements.
    /// </summary>
    private int m_gemsWonAchievements;
    /// <summary>
    /// Running total shown in TextGem: achievement gems first, with encounter gems added once the
    /// count finishes.
    /// </summary>
    private int m_gemsWon;
    /// <summary>
    /// True while the leader transition or XP awarding is animating. During that time
    /// ClickNextLeader only speeds things up, and ShowXPWon waits on it.
    /// </summary>
    private bool m_XPAnim;
    /// <summary>
    /// True while ShowGemsWon is counting. During that time the gem buttons only speed up the
    /// animation.
    /// </summary>
    private bool m_gemsAnim;
    /// <summary>
    /// Run-effect multiplier applied to each encounter's gems, with the result rounded down.
    /// </summary>
    private float m_gemModifier;
    private List<LeaderInstance> m_leaderInstances;
    private GameEndAchievements m_achievements;
    /// <summary>
    /// One entry per encounter, holding the icons made for it. It is reused for the gem count, the
    /// XP count and the double-gems total.
    /// </summary>
    List<EncounterUI> m_encounterUI = new List<EncounterUI>();

    /// <summary>
    /// Entry point. It hides whichever of the win and lose images does not apply and starts the
    /// screen at zero alpha so OpenEnumerator can fade it in.
    /// </summary>
    internal void Open(bool victory) {
        m_victory = victory;
        PlayerGameplay.Instance.ShowIntro = false;
        TutorialManager.GameOver = true;
        // Moving from tutorial step 3 to 4 turns on the leader-XP tutorial messages later in this
        // screen.
        if (PlayerGameplay.Instance.TutorialStep == 3) PlayerGameplay.Instance.SetTutorialStep(4);
        TutorialManager.HideTutoMessage();
        SaveManager.Instance.DeleteRun();
        gameObject.SetActive(true);
        AddDebugEncounter();
        TextGem.text = "+ 0";
        if (victory) {
            ImageLose.gameObject.SetActive(false);
        } else {
            ImageWin.gameObject.SetActive(false);
        }
        GameOverScreen.alpha = 0;
        StartCoroutine(OpenEnumerator(victory));
    }

    private IEnumerator OpenEnumerator(bool victory) {
        // WaitForSeconds runs on scaled time, so the time scale is reset to 1; otherwise the waits
        // below could stall or drag.
        Time.timeScale = 1f;
        LeanTween.alphaCanvas(GameOverScreen, 1, 0.4f);
        // An adventure victory stops at the achievements panel and waits for ClickAchievements.
        // Every other outcome moves on to counting gems after 1.5 seconds.
        if (AdventureManager.Instance.CurrentAdventure != null && victory) {
            ImageWin.alpha = 0;
            yield return new WaitForSeconds(0.5f);
            yield return VictoryAnim();
            ShowAchievements();
        } else {
            if (victory) {
                ImageWin.alpha = 0;
                yield return new WaitForSeconds(0.5f);
                yield return VictoryAnim();
            } else {
                SoundsManager.PlayMusic("event:/MUSIC/MUS_KingCrusher_GameOver_01", false);
            }
            yield return new WaitForSeconds(1.5f);
            ParentPanelGems.SetActive(true);
            LeanTween.alphaCanvas(GemButtons, 1, 0.3f).setDelay(0.3f);
            GemButtons.interactable = true;
            StartCoroutine(ShowGemsWon());
            ImageWin.gameObject.SetActive(false);
            ImageLose.gameObject.SetActive(false);
        }
    }

    private IEnumerator VictoryAnim() {
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Battle_LevelEnd_Victory_01");
        // The win image starts 5 units below its resting height and slides back up while fading in
        // over 0.2 s. The whole animation lasts 1.2 s.
        float baseY = ImageWin.transform.localPosition.y;
        ImageWin.transform.SetLocalY(baseY - 5);
        LeanTween.alphaCanvas(ImageWin, 1, 0.2f);
        LeanTween.moveLocalY(ImageWin.gameObject, baseY, 0.2f);
        yield return new WaitForSeconds(0.2f);
        ImageWinShine.PlayAction("Shine", false);
        yield return new WaitForSeconds(1f);
    }

    private void ShowAchievements() {
        m_achievements = ParentPanelAchievements.GetComponent<GameEndAchievements>();
        ParentPanelAchievements.SetActive(true);
        // The achievements panel reports its gems through the out parameter, and they seed the
        // displayed total.
        m_achievements.Initialize(out m_gemsWonAchievements);
        m_gemsWon = m_gemsWonAchievements;
    }

    private IEnumerator ShowGemsWon() {
        TextGem.text = "+ " + m_gemsWon.ToString();
        LeanTween.alphaCanvas(ScrollPanel, 1, 0.3f).setEaseOutSine();
        // With no encounters there is nothing to double, so the double-gems button is dimmed and
        // disabled.
        if (PlayerGameplay.Instance.Encounters.Count == 0) {
            GraphicsTool.DarkenUI(ButtonDoubleGems.gameObject);
            ButtonDoubleGems.interactable = false;

        }
        m_gemsAnim = true;
        bool islevel = AdventureManager.Instance.CurrentAdventure != null;
        yield return new WaitForSeconds(0.5f * m_speedFactor);
        // The delay between icons starts at 0.15 s and drops by 0.005 s per icon while above 0.02
        // s, so long lists speed up. The first icon waits 0.15 s and the second 0.145 s, each
        // scaled by m_speedFactor.
        float timer = 0.15f;
        int encounterCount = 0;
        foreach (Encounter encounter in PlayerGameplay.Instance.Encounters) {
            EncounterUI encounterUI = new EncounterUI();
            encounterUI.Encounter = encounter;
            m_encounterUI.Add(encounterUI);
            foreach (EnemyType enemy in encounter.Enemies) {
                GameObject go = Instantiate(MobIconPrefab, EnemiesListParent, false);
                Image imageMob = go.GetComponentInChildren<Image>();
                encounterUI.Images.Add(imageMob);
                // In an adventure the enemy type does not pick the icon. After a victory, every
                // enemy of the last encounter gets the boss icon and all others the mob icon.
                // Outside adventures, IsBossType decides per enemy.
                if (islevel) {
                    if (m_victory && encounterCount == PlayerGameplay.Instance.Encounters.Count - 1) {
                        imageMob.sprite = IconBoss;
                    } else {
                        imageMob.sprite = IconMob;
                    }
                } else {
                    if (IsBossType(enemy)) {
                        imageMob.sprite = IconBoss;
                    } else {
                        imageMob.sprite = IconMob;
                    }
                }
                imageMob.SetNativeSize();
                go.transform.SetParent(EnemiesListParent, false);
                go.transform.localScale = Vector3.one * 0.5f;
                // Alpha is set to zero instantly, then faded to 1 while the icon grows from half
                // size to full.
                LeanTween.alpha(go, 0, 0);
                LeanTween.alpha(go, 1, 0.05f);
                LeanTween.scale(go, Vector3.one, 0.05f).setEaseInBounce();
                yield return new WaitForSeconds(timer * m_speedFactor);
                if (timer > 0.02f) {
                    timer -= 0.005f;
                }
            }
            encounterCount++;
        }
        m_gemsWonEncounters = 0;
        // The modifier is fixed before any AddGem starts, so every encounter uses the same value.
        m_gemModifier = ApplyRunEffectModifier();
        // One AddGem coroutine is started per encounter, 0.1 s apart (scaled), so the gems overlap
        // in flight.
        foreach (EncounterUI encounterUI in m_encounterUI) {
            StartCoroutine(AddGem(encounterUI));
            yield return new WaitForSeconds(0.1f * m_speedFactor);
        }
        // m_gemsWonEncounters is complete only after every AddGem has finished, and the player is
        // then credited once with that sum.
        while (m_animationsRunning > 0) {
            yield return new WaitForEndOfFrame();
        }
        m_gemsAnim = false;
        PlayerGameplay.Instance.AddGems(m_gemsWonEncounters);
        m_gemsWon += m_gemsWonEncounters;
    }

    /// <summary>
    /// True for the five listed boss enemy types only. It is consulted for icons outside
    /// adventures.
    /// </summary>
    private bool IsBossType(EnemyType enemy) {
        if (enemy == EnemyType.BossToad) {
            return true;
        }
        if (enemy == EnemyType.BossSnowQueen) {
            return true;
        }
        if (enemy == EnemyType.BossWorm) {
            return true;
        }
        if (enemy == EnemyType.BossCemetery) {
            return true;
        }
        if (enemy == EnemyType.BossDragon) {
            return true;
        }
        return false;
    }

    private IEnumerator SetToStatic(Rigidbody2D rb, float delay) {
        yield return new WaitForSeconds(delay);
        rb.bodyType = RigidbodyType2D.Static;
    }

    /// <summary>
    /// Falls back to 1 when no run effect is active or the run-effect manager is absent.
    /// </summary>
    float ApplyRunEffectModifier() {
        if (MainGameplay.Instance.CurrentRunEffectType.Count > 0 && RunEffectManager.Instance != null) {
            return CalculateRunEffectModifier(MainGameplay.Instance.CurrentRunEffectType);
        }
        return 1f;
    }
    /// <summary>
    /// Gathers each run effect's gem modifier and combines them with the float overload.
    /// </summary>
    public static float CalculateRunEffectModifier(List<RunEffectDescriptionUI> listRunEffect) {
        List<float> modifiers = new List<float>();
        foreach (var eff in listRunEffect) {
            modifiers.Add(eff.Description.GemModifier);
        }
        return CalculateRunEffectModifier(modifiers);
    }
    /// <summary>
    /// Looks up each effect by its enum id, and ids without a description are skipped.
    /// </summary>
    public static float CalculateRunEffectModifier(List<int> listIdEnumRunEffect) {
        List<float> modifiers = new List<float>();
        foreach (int eff in listIdEnumRunEffect) {
            RunEffectDescription description = RunEffectManager.Instance.GetRunEffectDescription((RunEffectType)eff);
            if (description != null) {
                modifiers.Add(description.GemModifier);
            }
        }
        return CalculateRunEffectModifier(modifiers);
    }
    /// <summary>
    /// Modifiers of 1 or more add their excess to a base of 1, and those below 1 then multiply the
    /// result. For 1.5, 1.2 and 0.5 this gives 1 + 0.5 + 0.2 = 1.7, then 1.7 × 0.5 = 0.85. An empty
    /// list gives 1.
    /// </summary>
    public static float CalculateRunEffectModifier(List<float> listModifiers) {
        float gemMultiplicator = 1f;
        List<float> negativeModifiers = new List<float>();
        foreach (var mod in listModifiers) {
            if (mod >= 1) {
                gemMultiplicator += (mod - 1);
            } else {
                negativeModifiers.Add(mod);
            }
        }
        if (gemMultiplicator == 0) {
            gemMultiplicator = 1f;
        }
        foreach (var negMod in negativeModifiers) {
            gemMultiplicator *= negMod;
        }
        return gemMultiplicator;
    }

    /// <summary>
    /// Pulses the encounter's icons and flies a gem from its first icon to the gem image. After the
    /// scaled 0.3 s flight it destroys the gem and adds the encounter's gems times the modifier,
    /// rounded down: 7 gems at 0.85 add 5. Images[0] needs the encounter to have at least one enemy
    /// icon.
    /// </summary>
    private IEnumerator AddGem(EncounterUI encounterUI) {
        m_animationsRunning++;
        foreach (Image i in encounterUI.Images) {
            LeanTween.scale(i.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.1f).setEaseInSine().setLoopPingPong(1);
        }
        GameObject gemGo = Instantiate(PrefabLittleGem, EnemiesListParent);
        // Sorting order 11 draws the gem above the list. It is reparented under ParentGemsXP
        // before being placed at the icon's world position.
        gemGo.GetComponent<Canvas>().sortingOrder = 11;
        gemGo.transform.SetParent(ParentGemsXP, false);
        gemGo.transform.position = encounterUI.Images[0].transform.position;
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Gem_own_01");
        LeanTween.move(gemGo, ImageGems.transform.position, 0.3f * m_speedFactor);
        yield return new WaitForSeconds(0.3f * m_speedFactor);
        Destroy(gemGo);
        m_gemsWonEncounters += Mathf.FloorToInt(encounterUI.Encounter.GetGemWon() * m_gemModifier);
        TextGem.text = "+ " + (m_gemsWonEncounters + m_gemsWon).ToString();
        m_animationsRunning--;
    }

    /// <summary>
    /// Fades both result images out and sets the gem image and text to scale zero. The achievements
    /// panel then plays its hide animation, calling TextGemAnim to pop the text. Finally the gem
    /// image pops in, the gem buttons are enabled and counting starts.
    /// </summary>
    private IEnumerator TransitionAchievementGems() {
        LeanTween.alphaCanvas(ImageWin, 0, 0.3f).setEaseInSine().setOnComplete(() => {
            ImageWin.gameObject.SetActive(false);
        });
        LeanTween.alphaCanvas(ImageLose, 0, 0.3f).setEaseInSine().setOnComplete(() => {
            ImageLose.gameObject.SetActive(false);
        });

        ParentPanelGems.SetActive(true);
        GemButtons.alpha = 0;
        GemButtons.interactable = false;
        ImageGems.transform.localScale = Vector3.zero;
        TextGem.transform.localScale = Vector3.zero;
        yield return m_achievements.AchievementHideAnim(() => TextGemAnim());
        LeanTween.scale(ImageGems.gameObject, Vector3.one, 0.2f).setEaseOutBounce();
        yield return new WaitForSeconds(0.2f);
        LeanTween.alphaCanvas(GemButtons, 1, 0.3f).setDelay(0.3f);
        GemButtons.interactable = true;
        ParentPanelAchievements.SetActive(false);
        StartCoroutine(ShowGemsWon());
    }

    private void TextGemAnim() {
        LeanTween.scale(TextGem.gameObject, Vector3.one, 0.2f).setEaseOutBounce();
    }

    public void ClickAchievements() {
        // With no encounters there is nothing to count, so the run ends straight away.
        if (PlayerGameplay.Instance.Encounters.Count == 0) {
            GotoMainMenu();
            return;
        }
        StartCoroutine(TransitionAchievementGems());
    }

    public void ClickNextGems() {
        // While gems are still animating, a press only cuts the remaining waits to a fifth; a
        // press after the count moves on. The run ends here if there are no leaders or no
        // encounters.
        if (m_gemsAnim) {
            m_speedFactor = 0.2f;
            return;
        }
        GemButtons.interactable = false;
        GemButtons.blocksRaycasts = false;
        m_leaderInstances = PlayerGameplay.Instance.Composition.LeaderDatas;
        if (m_leaderInstances.Count == 0 || PlayerGameplay.Instance.Encounters.Count == 0) {
            GotoMainMenu();
            return;
        }
        StartCoroutine(TransitionGemLeader());
    }
    /// <summary>
    /// Hides all leader cards, fades the gem panel out and shows the leader panel. It then
    /// initialises one card per leader in order, waiting on each fall animation. LeadersUI must
    /// have at least as many entries as the composition has leaders.
    /// </summary>
    private IEnumerator TransitionGemLeader() {
        m_XPAnim = true;
        foreach (LeaderXPUpgradeUI leader in LeadersUI) {
            leader.gameObject.SetActive(false);
        }
        UpdateXP();
        LeanTween.alphaCanvas(GemVisual, 0, 0.2f);
        LeanTween.alphaCanvas(GemButtons, 0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        ParentPanelGems.SetActive(false);
        ParentPanelLeader.SetActive(true);
        LeanTween.alphaCanvas(LeaderButtons, 1, 0.2f);
        yield return new WaitForSeconds(0.2f);
        int leadersId = 0;
        foreach (LeaderInstance leader in m_leaderInstances) {
            LeadersUI[leadersId].gameObject.SetActive(true);
            LeadersUI[leadersId].Initialize(leader);
            yield return LeadersUI[leadersId].FallAnim();
            leadersId++;
        }
        yield return new WaitForSeconds(0.2f);
        m_XPAnim = false;
        // During tutorial step 4 the leader and double-XP buttons are disabled. Only the leader
        // buttons are re-enabled, by the last tutorial message in ShowXPWon.
        if (PlayerGameplay.Instance.TutorialStep == 4) {
            LeaderButtons.interactable = false;
            ButtonDoubleXP.interactable = false;
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_XP_1"), GuardExpression.Pointing);
            yield return TutorialManager.WaitEndOfMessage();
        }
        yield return ShowXPWon();
    }

    public void ClickNextLeader() {
        // A press during the XP animation only speeds up the remaining waits. Saving happens only
        // once the animation is over.
        if (m_XPAnim) {
            m_speedFactor = 0.2f;
            return;
        }
        SaveManager.Instance.SaveGlobal();
        GotoMainMenu();
    }

    public void ClickDoubleGems() {
        if (m_gemsAnim) {
            m_speedFactor = 0.2f;
            return;
        }
        // The button is disabled and dimmed at once so it cannot be pressed again while the video
        // runs, and VideoFail restores it.
        ButtonDoubleGems.interactable = false;
        GraphicsTool.DarkenUI(ButtonDoubleGems.gameObject);
        AdManager.Instance.ShowRewardedVideo(DoubleGemsVideoSuccess, VideoFail, "DoubleGem");
    }

    private void VideoFail() {
        ButtonDoubleGems.interactable = true;
        GraphicsTool.LightenUI(ButtonDoubleGems.gameObject);
        MainMenuScene.ShowConfirmationPanel("AD_NOAD", false);
    }

    /// <summary>
    /// Recomputes the full total from the achievement gems plus each encounter's rounded gems,
    /// shows twice that and credits the sum once more. With 10 achievement and 20 encounter gems,
    /// the text shows + 60 and 30 more are added.
    /// </summary>
    private void DoubleGemsVideoSuccess() {
        int sum = m_gemsWonAchievements;
        foreach (EncounterUI encounterUI in m_encounterUI) {
            sum += Mathf.FloorToInt(encounterUI.Encounter.GetGemWon() * m_gemModifier);
        }
        TextGem.text = "+ " + (sum * 2).ToString();
        PlayerGameplay.Instance.AddGems(sum);
    }

    private void GotoMainMenu() {
        // Tutorial step 4 becomes step 5 here. Whether the run was a non-daily adventure is read
        // before EndOfRun. MainMenu loads for tutorial steps up to 1, for step 5, for any other
        // run type, or when credits are due; otherwise ChooseAdventure loads.
        if (PlayerGameplay.Instance.TutorialStep == 4) {
            PlayerGameplay.Instance.SetTutorialStep(5);
        }
        bool wasAdventure = AdventureManager.Instance.CurrentAdventure != null && !AdventureManager.Instance.CurrentAdventure.DailyChallenge;
        PlayerGameplay.Instance.EndOfRun();
        if (PlayerGameplay.Instance.TutorialStep <= 1 || PlayerGameplay.Instance.TutorialStep == 5 || (!wasAdventure || PlayerGameplay.Instance.ShowCredits)) {
            GameTools.LoadScene("MainMenu");
        } else {
            GameTools.LoadScene("ChooseAdventure");
        }
    }

    /// <summary>
    /// Waits out any XP animation in progress, which lets the double-XP reward call it again after
    /// the first pass. Each call starts one AddXp per encounter 0.3 s apart and then levels
    /// leaders, so a second call awards every encounter's XP again. m_speedFactor is reset to 1
    /// because an earlier press may have left it at 0.2.
    /// </summary>
    private IEnumerator ShowXPWon() {
        while (m_XPAnim) {
            yield return new WaitForSeconds(0.1f);
        }
        m_XPAnim = true;
        m_speedFactor = 1f;
        yield return new WaitForSeconds(0.5f);
        foreach (EncounterUI encounterUI in m_encounterUI) {
            StartCoroutine(AddXp(encounterUI));
            yield return new WaitForSeconds(0.3f * m_speedFactor);
        }
        if (PlayerGameplay.Instance.TutorialStep == 4) {
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_XP_2"), GuardExpression.OhNo);
            yield return TutorialManager.WaitEndOfMessage();
            // The scripted tutorial XP brings the first leader exactly to its threshold, so the
            // level-up below happens.
            yield return StartCoroutine(AddXpTuto());
        }
        // Level up leaders
        GiveLeaderLevel();
        if (PlayerGameplay.Instance.TutorialStep == 4) {
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_XP_4"), GuardExpression.Pointing);
            yield return TutorialManager.WaitEndOfMessage();
            LeaderButtons.interactable = true;
        }
        m_XPAnim = false;
    }

    /// <summary>
    /// Applies at most one level per leader per call: XP must have reached the current level's
    /// threshold and the level must be below 5. Leaders beyond the end of the threshold table are
    /// skipped. Attack and life are read before the level-up so the card shows old value plus gain,
    /// such as 10 + 3 when attack goes from 10 to 13.
    /// </summary>
    void GiveLeaderLevel() {
        int leadersId = 0;
        foreach (LeaderInstance leader in m_leaderInstances) {
            if (leader.Level >= LeaderInformations.Instance.XpLeaderPerLevel.Length) {
                continue;
            }
            int maxvalue = LeaderInformations.Instance.XpLeaderPerLevel[leader.Level];
            if (leader.XP >= maxvalue && leader.Level < 5) {
                int oldatt = (int)leader.Attack;
                int oldlife = (int)leader.LifeMax;

                LeadersGenerator generator = new LeadersGenerator();
                generator.GiveLevelLeader(leader);

                int diffatt = (int)leader.Attack - oldatt;
                int difflife = (int)leader.LifeMax - oldlife;
                if (leadersId < LeadersUI.Count) {
                    TranslationBase.SetTextAlreadyTranslated(LeadersUI[leadersId].TextLevel, leader.Level.ToString());
                    TranslationBase.SetTextAlreadyTranslated(LeadersUI[leadersId].TextLife, oldlife + " + " + difflife);
                    TranslationBase.SetTextAlreadyTranslated(LeadersUI[leadersId].TextAttack, oldatt + " + " + diffatt);
                }
                UpdateXP();
                LeadersUI[leadersId].LevelUpVisual();

            }
            leadersId++;
        }
    }

    /// <summary>
    /// Shows a tutorial message, then after 2 s flies one XP particle from the guard image to the
    /// first leader's bar. It then sets that leader's XP to the threshold of its current level.
    /// </summary>
    private IEnumerator AddXpTuto() {
        CanvasTutoMessage tuto = TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_XP_3"), GuardExpression.Happy);
        yield return new WaitForSeconds(2f);

        List<GameObject> xpParticles = new List<GameObject>();
        GameObject xpGo = Instantiate(PrefabXP, EnemiesListParent);
        xpParticles.Add(xpGo);
        xpGo.transform.SetParent(ParentGemsXP, false);
        xpGo.transform.position = tuto.GuardImage.transform.position;
        LeanTween.move(xpGo, LeadersUI[0].ImageXP.transform.position, 0.3f * m_speedFactor).setEaseInOutSine();
        yield return new WaitForSeconds(0.3f * m_speedFactor);
        LeaderInstance leader = m_leaderInstances[0];
        leader.XP = LeaderInformations.Instance.XpLeaderPerLevel[leader.Level];
        UpdateXP();
        TranslationBase.SetTextAlreadyTranslated(LeadersUI[0].TextXP, leader.XP.ToString());
        for (int i = xpParticles.Count - 1; i >= 0; i--) {
            Destroy(xpParticles[i]);
            xpParticles.RemoveAt(i);
        }
    }

    /// <summary>
    /// Sends one XP particle per leader from the encounter's first icon to that leader's bar. After
    /// the scaled 0.3 s flight, every leader gains the encounter's XP, the bars and texts are
    /// refreshed, and the particles are destroyed.
    /// </summary>
    private IEnumerator AddXp(EncounterUI encounter) {
        int leadersId = 0;
        List<GameObject> xpParticles = new List<GameObject>();
        foreach (Image i in encounter.Images) {
            LeanTween.scale(i.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.15f).setEaseInOutSine().setLoopPingPong(1);
        }
        foreach (LeaderInstance leader in m_leaderInstances) {
            GameObject xpGo = Instantiate(PrefabXP, EnemiesListParent);
            xpParticles.Add(xpGo);
            xpGo.transform.SetParent(ParentGemsXP, false);
            xpGo.transform.position = encounter.Images[0].transform.position;
            LeanTween.move(xpGo, LeadersUI[leadersId].ImageXP.transform.position, 0.3f * m_speedFactor).setEaseInOutSine();
            leadersId++;
        }
        yield return new WaitForSeconds(0.3f * m_speedFactor);
        foreach (LeaderInstance leader in m_leaderInstances) {
            leader.XP += encounter.Encounter.GetXPWon();
        }
        UpdateXP();
        leadersId = 0;
        foreach (LeaderInstance leader in m_leaderInstances) {
            TranslationBase.SetTextAlreadyTranslated(LeadersUI[leadersId].TextXP, leader.XP.ToString());
            leadersId++;
        }
        for (int i = xpParticles.Count - 1; i >= 0; i--) {
            Destroy(xpParticles[i]);
            xpParticles.RemoveAt(i);
        }
    }

    public void ClickDoubleXP() {
        // Unlike the gem handlers, this does not check for a running animation; on success
        // ShowXPWon waits for any current one itself.
        ButtonDoubleXP.interactable = false;
        GraphicsTool.DarkenUI(ButtonDoubleXP.gameObject);
        AdManager.Instance.ShowRewardedVideo(VideoSuccessXP, VideoFailXP, "DoubleXP");
    }

    private void VideoFailXP() {
        ButtonDoubleXP.interactable = true;
        GraphicsTool.LightenUI(ButtonDoubleXP.gameObject);
        MainMenuScene.ShowConfirmationPanel("AD_NOAD", false);
        Debug.Log("fail video");
    }

    private void VideoSuccessXP() {
        StartCoroutine(ShowXPWon());
    }

    float m_speedFactor = 1f;

    /// <summary>
    /// Fills each leader's bar with progress between the previous and current level thresholds:
    /// with thresholds 100 and 250 and 175 XP, the fill is 75 / 150 = 0.5. Leaders at level 5 or
    /// above are left untouched, and the counter keeps cards aligned with leaders even when one is
    /// skipped.
    /// </summary>
    private void UpdateXP() {
        int i = 0;
        foreach (LeaderInstance leader in m_leaderInstances) {
            if (leader.Level < 5) {
                int maxvalue = LeaderInformations.Instance.XpLeaderPerLevel[leader.Level];
                int minValue = LeaderInformations.Instance.XpLeaderPerLevel[leader.Level - 1];
                int divideValue = maxvalue - minValue;
                if (i < LeadersUI.Count) {
                    LeadersUI[i].ImageXP.fillAmount = ((float)(leader.XP - minValue)) / (float)divideValue;
                }
            }
            i++;
        }
    }

    private Sprite GetSpriteFromEnemyType(EnemyType type) {
        GameObject go = EnemyInformations.Instance.EnemiesDic[type].GetOrLoadVisual();
        return go.GetComponent<ActorView>().GetBaseSprite();
    }

    private void AddDebugEncounter() {
    }

}

/// <summary>
/// Pairs an encounter with the icons made for its enemies, in enemy order. Gem and XP particles
/// start from the first icon.
/// </summary>
class EncounterUI {
    public Encounter Encounter;
    public List<Image> Images = new List<Image>();
}
