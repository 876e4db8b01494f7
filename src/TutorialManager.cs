/*
 * Watches a fight during the tutorial and pauses it to show two prompts. One is a hand over a
 * ranged group whose mana stays full; the other is a placement canvas when a melee front unit
 * stays off row Y 2. Each frame, Update is in one of three modes: checking, waiting for the spell
 * prompt to end, or waiting for a tap after the placement prompt. All pausing goes through the
 * counted PauseGame and UnPauseGame pair. A separate static API keeps one tutorial message at a
 * time, which coroutines show and wait on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TutorialManager : MonoBehaviour
{
    public enum TutorialType
    {
        None,
        HandToHand,
        All,
    }

    public static bool GameOver = false;
    private static TutorialManager s_instance = null;

    private HeroGroupView m_groupMana = null;
    private bool m_spellPause = false;
    private bool m_handToHandPause = false;
    /// <summary>
    /// Starts at 2 rather than 0, so the first spell prompt needs only 10 more seconds of full
    /// mana; after any reset it needs the full 12.
    /// </summary>
    private float m_timerSpellNotUsed = 2.0f;
    /// <summary>
    /// Rises 1 per second while a melee front unit is off row 2 and falls 2 per second otherwise;
    /// above 15 the placement pause starts.
    /// </summary>
    private float m_timerOutOfRange = 0.0f;
    public bool m_checkSpell = true;

    private float m_timerCanvas = 0.0f;

    private GameObject m_tutoHand = null;

    private GameObject m_tutorialBullet = null;
    private GameObject m_tutoCanvas = null;

    /// <summary>
    /// Nesting count of PauseGame calls; the game counts as paused while it is above zero.
    /// </summary>
    private int m_pauseCount = 0;

    /// <summary>
    /// Creates a GameObject with this component on first access if none exists, so any access
    /// spawns a manager whose Update then runs each frame.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("TutorialManager");
                s_instance = go.AddComponent<TutorialManager>();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Reads s_instance directly instead of Instance, so asking never creates a manager; with none
    /// it reports not paused.
    /// </summary>
    public static bool IsGamePaused()
    {
        if (s_instance == null)
            return false;

        return s_instance.m_pauseCount > 0;
    }

    /// <summary>
    /// Resets the pause count without undoing pause effects. HandToHand only turns the spell check
    /// off; no type turns it back on here.
    /// </summary>
    public void Initialize(TutorialType type)
    {
        m_pauseCount = 0;
        if (type == TutorialType.HandToHand)
            m_checkSpell = false;
    }

    void Update()
    {
        if (MainGameplay.Instance.Enemies.Count == 0) //Cas où l'on est en train de faire du alpha
        {
            m_timerOutOfRange = 0.0f;
        }

        // CheckSpellNotUsed may pause, so the count is read again before the placement check, and
        // both prompts cannot start in the same frame.
        if (m_pauseCount == 0 && m_spellPause == false && MainGameplay.Instance.Enemies.Count > 0)
        {
            if (m_checkSpell)
                CheckSpellNotUsed();
            if (m_pauseCount == 0)
                CheckHandToHand();
            
        }
        else if (m_spellPause)
        {
            CheckSpellUsed();
        }
        else if (m_handToHandPause)
        {
            // Time.timeScale is 0 during this pause, so the 0.6 second guard uses
            // realtimeSinceStartup; a press within 0.6 seconds of the canvas appearing is ignored.
            if (InputsManager.Instance.InputScreen0.OnDown && Time.realtimeSinceStartup - m_timerCanvas > 0.6f)
            {
                Time.timeScale = 1.0f;
                UnPauseGame();

                m_handToHandPause = false;
                Destroy(m_tutoCanvas);

                IEnumerator coroutine = FrontlineIconRoutine();
                StartCoroutine(coroutine);
                m_timerOutOfRange = 0.0f;

            }
        }
    }

    /// <summary>
    /// Marks board cases 2, 5 and 8 (start at 2, step 3) with non-looping icons held on frame 0. It
    /// registers them with the current event and destroys them after 6 seconds of scaled time.
    /// </summary>
    private IEnumerator FrontlineIconRoutine()
    {
        List<SpriteAnimation> icons = new List<SpriteAnimation>();
        for (int i = 0; i < 3; ++i)
        {
            icons.Add(ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TutoFrontlineCase).GetComponent<SpriteAnimation>());
        }

        int tutoIndex = 2;
        foreach (SpriteAnimation currentIcon in icons)
        {
            currentIcon.transform.position = MainGameplay.Instance.Board.Cases[tutoIndex].transform.position;
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(currentIcon.gameObject);
            currentIcon.Loop = false;
            currentIcon.SetSprite(0);
            tutoIndex += 3;
        }

        yield return new WaitForSeconds(6.0f);

        for (int i = icons.Count - 1; i >= 0; --i)
            Destroy(icons[i].gameObject);
    }

    private void CheckHandToHand()
    {
        if (MainGameplay.Instance.CurrentEvent != null && MainGameplay.Instance.CurrentEvent is TutorialFakeFight) return;

        bool isRangedBehind = false;
        for (int i = 0; i < MainGameplay.Instance.PlayerGroups.Count; ++i)
        {
            HeroGroupView group = MainGameplay.Instance.PlayerGroups[i];
            HeroView firstUnit = group.GetUnitAlive();
            // The unit returned by GetUnitAlive sets the flag when its Range is 0, its Damage is
            // positive and its group's case has a Y other than 2.
            if(firstUnit != null && group.GetCase() != null)
            if (firstUnit.UnitInformations.Range == 0 && group.GetCase().Y != 2 && firstUnit.UnitInformations.Damage > 0.0f)
            {
                isRangedBehind = true;
            }
        }

        if (isRangedBehind)
        {
            m_timerOutOfRange += Time.deltaTime;
        }
        else if (m_timerOutOfRange > 0.0f)
        {
            // Decay is twice the growth: 10 seconds with the flag set followed by 5 seconds
            // without brings the timer back to about 0, possibly slightly below since the last
            // step can overshoot.
            m_timerOutOfRange -= Time.deltaTime * 2.0f;
        }

        // Once paused, m_pauseCount is above zero, so Update stops calling this method until the
        // tap handler unpauses.
        if (m_timerOutOfRange > 15.0f)
        {
            Time.timeScale = 0.0f;
            PauseGame();

            m_handToHandPause = true;
            m_timerCanvas = Time.realtimeSinceStartup;
            m_tutoCanvas = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.CanvasTuto);
        }
    }

    private void CheckSpellNotUsed()
    {
        bool isRangedWithMana = false;

        m_groupMana = null;

        // Scans from the last group down and stops at the first with mana of 100 or more, a
        // visible bar and a FireMagician or Archer class, so higher indexes win.
        for (int i = MainGameplay.Instance.PlayerGroups.Count - 1; i >= 0; --i)
        {
            HeroGroupView group = MainGameplay.Instance.PlayerGroups[i];
            if (group == null) continue;

            if (group.Mana >= 100.0f && group.IsBarVisible())
            {
                if (group.ClassType == HeroClass.FireMagician || group.ClassType == HeroClass.Archer)
                {
                    m_groupMana = group;
                    isRangedWithMana = true;
                    break;
                }
            }
        }

        if (isRangedWithMana)
        {
            if (m_groupMana.GetCase() != null)
            {
                m_timerSpellNotUsed += Time.deltaTime;

                // While a tutorial bullet is set the prompt never starts; once it does,
                // m_spellPause makes Update call CheckSpellUsed. Unlike the placement prompt,
                // timeScale is left unchanged.
                if (m_tutorialBullet == null && m_timerSpellNotUsed > 12.0f)
                {
                    PauseGame();
                    m_spellPause = true;
                    m_tutoHand = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Tutorial_Hand_click);
                    m_tutoHand.transform.position = m_groupMana.GetCase().transform.position;
                }
            }
        }
        else
        {
            m_timerSpellNotUsed = 0.0f;
        }
    }

    private void CheckSpellUsed()
    {
        bool monstresAlive = true;
        if (MainGameplay.Instance.Enemies.Count == 0)
            monstresAlive = false;
        else if (MainGameplay.Instance.Enemies[0].Life <= 0.0f)
            monstresAlive = false;

        // Any of these ends the prompt: the group missing or off the board, its mana below 100, a
        // tutorial bullet set, or no living first enemy. Only Enemies[0] is checked. Otherwise the
        // hand follows the group's case each frame.
        if (m_groupMana == null || m_groupMana.Mana < 100.0f || m_tutorialBullet != null || monstresAlive == false || m_groupMana.GetCase() == null)
        {
            UnPauseGame();
            m_spellPause = false;
            m_timerSpellNotUsed = 0.0f;
            Destroy(m_tutoHand);
        }
        else
        {
            m_tutoHand.transform.position = m_groupMana.GetCase().transform.position;
        }
    }

    /// <summary>
    /// Effects apply only on the 0 to 1 transition: mana regen and the fight timer are blocked, and
    /// the first enemy is unstunned, its AI paused and made unattackable. Each call needs one
    /// matching UnPauseGame.
    /// </summary>
    public void PauseGame()
    {
        if (m_pauseCount == 0)
        {
            foreach(HeroGroupView hero in MainGameplay.Instance.PlayerGroups)
            {
                hero.BlockRegenMana = true;
            }
            
            MainGameplay.Instance.BlockTimer = true;
            if (MainGameplay.Instance.Enemies.Count > 0)
            {
                MainGameplay.Instance.Enemies[0].UnStun();
                MainGameplay.Instance.Enemies[0].PauseAI();
                MainGameplay.Instance.Enemies[0].Attackable = false;
            }
        }
        m_pauseCount++;
    }

    /// <summary>
    /// Calls at zero are ignored; effects are undone only when the count returns to 0, and no stun
    /// is restored.
    /// </summary>
    public void UnPauseGame()
    {
        if (m_pauseCount == 0)
            return;

        m_pauseCount--;
        if (m_pauseCount == 0)
        {
            foreach (HeroGroupView hero in MainGameplay.Instance.PlayerGroups)
            {
                hero.BlockRegenMana = false;
            }
            MainGameplay.Instance.BlockTimer = false;
            if (MainGameplay.Instance.Enemies.Count > 0)
            {
                MainGameplay.Instance.Enemies[0].UnPauseAI();
                MainGameplay.Instance.Enemies[0].Attackable = true;
            }
        }
    }

    public void SetTutorialBullet(GameObject tutorialBullet)
    {
        m_tutorialBullet = tutorialBullet;
    }

    static CanvasTutoMessage s_canvasTuto = null;

    /// <summary>
    /// Keeps one message at a time: a canvas still referenced is destroyed before the new one is
    /// created. The returned canvas lets callers hide it directly.
    /// </summary>
    public static CanvasTutoMessage ShowTutoMessage(string text, GuardExpression state = GuardExpression.Neutral, bool handToSkip = true)
    {
        if (s_canvasTuto != null)
            Destroy(s_canvasTuto.gameObject);
        s_canvasTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasTutoMessage).GetComponent<CanvasTutoMessage>();
        s_canvasTuto.ShowMessage(text, handToSkip);
        s_canvasTuto.SetExpression(state);

        return s_canvasTuto;
    }

    /// <summary>
    /// With a timer of 0, as the menu coroutine passes, a message that is not click-to-destroy
    /// hides as soon as its text is fully shown; the timer counts scaled time.
    /// </summary>
    public static IEnumerator WaitEndOfMessage(float timer = 1.0f)
    {
        if (s_canvasTuto == null)
            yield break;
        CanvasTutoMessage message = s_canvasTuto;

        // Stops waiting if another caller hides or replaces the message, since s_canvasTuto
        // then no longer refers to it.
        while (s_canvasTuto == message && !message.TextDisplayed())
        {
            yield return new WaitForEndOfFrame();
        }

        if (s_canvasTuto != message)
            yield break;

        if (s_canvasTuto.ClickToDestroy)
        {
            while(s_canvasTuto == message && !s_canvasTuto.Clicked)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            yield return new WaitForSeconds(timer);
        }

        if (s_canvasTuto == message)
            HideTutoMessage();
    }

    /// <summary>
    /// True while the text is still appearing, or while a click-to-destroy message has not been
    /// clicked; it never hides the message.
    /// </summary>
    public static bool IsWaitingMessage()
    {
        if (s_canvasTuto == null)
        {
            return false;
        }
        
        if (s_canvasTuto.TextDisplayed() != true)
            return true;

        if (s_canvasTuto.ClickToDestroy)
        {
            if (s_canvasTuto.Clicked)
                return false;
        }
        else
            return false;
        return true;
    }

    /// <summary>
    /// Clearing the reference after Hide stops any WaitEndOfMessage loop on that message, and the
    /// next ShowTutoMessage will not destroy the hidden canvas.
    /// </summary>
    public static void HideTutoMessage()
    {
        if (s_canvasTuto != null)
            s_canvasTuto.Hide();
        s_canvasTuto = null;
    }

}
