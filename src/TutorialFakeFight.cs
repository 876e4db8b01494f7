/*
 * Runs a scripted tutorial fight against the TargetTuto enemy. Start first shows only the warrior,
 * at (2,0), against a 1200-life enemy, and marks three front-line cases. It starts the fight with
 * an unlimited timer and uses hand hints to guide the warrior to row 2. Next it spawns the archer
 * and magician on temporarily blocked cases and pauses on a message. It waits for the magician's
 * mana to reach 100, pauses again, lowers the enemy to 350 life and waits for the mana to be
 * spent. Once WaitEnemyAlive returns, it records the encounter, ends the fight and gives normal
 * rewards. Case (0,0) is blocked for most of the script and only freed at times.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class TutorialFakeFight : BaseFightGameEvent
{
    /// <summary>
    /// Last seen case for each player group index, checked by GroupMoved. Slot 0 starts at board
    /// case 6 and slots 1 and 2 start at null.
    /// </summary>
    private BoardCase[] m_caseGroups;

    public override EventTypeIcon Icon
    {
        get
        {
            return EventTypeIcon.None;
        }
    }

    public TutorialFakeFight() : base(global::EnemyType.TargetTuto)
    {
    }

    public override IEnumerator Start(GameHistoryManager manager)
    {
        MainGameplayUI.Instance.TextTimer.gameObject.SetActive(false);

        // Case (0,0) stays blocked until the heroes have spawned. It is freed at the first
        // unpause, blocked again for the spell step and freed again before the rewards.
        MainGameplay.Instance.Board.GetCaseAt(0, 0).Blocked = true;

        HeroGroupView groupMagician = MainGameplay.Instance.GetGroup(HeroClass.FireMagician);
        HeroGroupView groupArcher = MainGameplay.Instance.GetGroup(HeroClass.Archer);
        HeroGroupView groupWarrior = MainGameplay.Instance.GetGroup(HeroClass.Warrior);
        groupMagician.SetCase(null);
        groupMagician.HideRenderer();
        groupMagician.HideBars();
        groupArcher.SetCase(null);
        groupArcher.HideRenderer();
        groupArcher.HideBars();
        groupArcher.HideBars();
        LeanTween.cancel(groupWarrior.Units.ToArray()[0].gameObject);
        groupWarrior.TeleportToCase(MainGameplay.Instance.Board.GetCaseAt(2, 0));

        m_enemy = CreateEnemy(1, EnemyType);
        // Life is set before InitializeScene so the scene starts with the 1200 values.
        m_enemy.LifeMax = 1200;
        m_enemy.Life = 1200;
        m_enemy.InitializeScene();


        BaseGameEvent.ShakeCameraBig(0.2f);
        ShowLifeBars();


        TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_FIRSTLINE", new string[0]), GuardExpression.Pointing, false);


        yield return new WaitForSeconds(2);


        // Create front line indicator
        int index = 2;
        List<SpriteAnimation> frontLineIcons = new List<SpriteAnimation>();
        for (int i = 0; i < 3; i++)
        {
            frontLineIcons.Add(ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TutoFrontlineCase).GetComponent<SpriteAnimation>());
            frontLineIcons[i].IsPlaying = true;
            frontLineIcons[i].transform.position = MainGameplay.Instance.Board.Cases[index].transform.position;
            index += 3;
        }

        // Other fights pass the normal fight timer here; float.MaxValue means this one has no
        // practical time limit, and TextTimer was hidden above.
        yield return GenericStartFight(float.MaxValue);

        MainGameplay.Instance.InGameBonus.ForceDisable();
        groupWarrior.HideBars();
        groupWarrior.HideManaBar();

        m_caseGroups = new BoardCase[3];
        m_caseGroups[0] = MainGameplay.Instance.Board.Cases[6];
        m_caseGroups[1] = null;
        m_caseGroups[2] = null;

        // The timer stays blocked during the movement lesson and is released once the heroes are
        // brought in.
        MainGameplay.Instance.BlockTimer = true;


        bool tutoCompleted = false;
        while (tutoCompleted == false)
        {
            // Count restarts on every pass, so a hint appears after 15 idle polls of 0.1 s, about
            // 1.5 s.
            int count = 0;
            while (GroupMoved() == false)
            {
                yield return new WaitForSeconds(0.1f);
                count++;
                if (count >= 15)
                {
                    break;
                }
            }

            // The lesson ends as soon as the warrior stands on row Y 2, after each move or
            // timeout.
            if (groupWarrior.GetCase().Y == 2)
            {
                break;
            }

            if (count >= 15)
            {
                if (groupWarrior.GetCase().Y == 2)
                {
                    break;
                }

                // Each hint points one step toward (2,2). From (2,0), for example, the step is
                // (2,1).
                BoardCase caseDestination = GetCaseFromGroupToCase(groupWarrior, MainGameplay.Instance.Board.GetCaseAt(2, 2));

                var tutoHand = TutorialHandMove(groupWarrior.GetCase(), caseDestination);

                while (GroupMoved() == false)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                if (tutoHand)
                {
                    GameObject.Destroy(tutoHand);
                }
            }
        }

        // The markers stop looping and go back to their first frame, but they are not destroyed.
        foreach (var f in frontLineIcons)
        {
            f.Loop = false;
            f.SetSprite(0);
        }

        //Bring all heroes
        yield return new WaitForSeconds(1);
        MainGameplay.Instance.BlockTimer = false;

        // Both spawn cases are blocked for the 1.5 s wait so no group can step onto them before
        // the teleports. They are freed again after the spawn.
        MainGameplay.Instance.Board.GetCaseAt(0, 1).Blocked = true;
        MainGameplay.Instance.Board.GetCaseAt(2, 1).Blocked = true;


        yield return new WaitForSeconds(1.5f);

        groupMagician.TeleportToCase(MainGameplay.Instance.Board.GetCaseAt(2, 1));
        groupMagician.ShowRenderer();
        groupMagician.SpawnAnimation();

        groupArcher.TeleportToCase(MainGameplay.Instance.Board.GetCaseAt(0, 1));
        groupArcher.ShowRenderer();
        groupArcher.SpawnAnimation();


        groupMagician.ShowBars();
        groupMagician.ResetMana();

        groupArcher.HideManaBar();
        groupWarrior.HideManaBar();

        SoundsManager.PlaySound("event:/SFX/UI/SFX_Player_Teamates_apparition_01");
        MainGameplay.Instance.Board.GetCaseAt(0, 1).Blocked = false;
        MainGameplay.Instance.Board.GetCaseAt(2, 1).Blocked = false;

        TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_ALLTEAM", new string[0]), GuardExpression.Neutral, true);
        TutorialManager.Instance.PauseGame();
        yield return TutorialManager.WaitEndOfMessage(0f);

        yield return new WaitForSeconds(1);

        TutorialManager.Instance.UnPauseGame();
        MainGameplay.Instance.Board.GetCaseAt(0, 0).Blocked = false;

        // Polls every frame until the magician's mana reaches 100 during play. It then adds 100
        // more and refreshes the bar.
        while (groupMagician.Mana < 100)
        {
            yield return new WaitForEndOfFrame();
        }

        groupMagician.AddMana(100);
        groupMagician.UpdateMana();

        TutorialManager.Instance.PauseGame();
        // With the game paused, case (0,0) is blocked again, and any group standing on it is flown
        // to a free case.
        MainGameplay.Instance.Board.GetCaseAt(0, 0).Blocked = true;

        if (MainGameplay.Instance.Board.GetCaseAt(0, 0).CurrentGroup != null)
        {
            MainGameplay.Instance.Board.GetCaseAt(0, 0).CurrentGroup.MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.3f);
        }

        TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_SPELL_RDY", new string[0]), GuardExpression.Happy, false);

        // ForceLifeUpdate makes the lowered life show at once.
        m_enemy.Life = 350;
        m_enemy.ForceLifeUpdate();


        // Waits until the magician's mana falls below 100, which means the spell has been used,
        // and only then unpauses.
        while (groupMagician.Mana >= 100)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);
        TutorialManager.Instance.UnPauseGame();

        yield return MainGameplay.Instance.StartCoroutine(WaitEnemyAlive());

        TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_SPELL_DONE", new string[0]), GuardExpression.Happy, false);
        yield return new WaitForSeconds(2);

        // Logged as a normal fight, and this happens before StopFight and CleanFight tear the
        // fight down.
        PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.NormalFight, new EnemyType[] { EnemyType });

        MainGameplay.Instance.Board.GetCaseAt(0, 0).Blocked = false;

        StopFight();
        CleanFight();

        yield return Rewards(manager, RewardType.Normal);

        // The final message stays until the victory panel closes.
        while (MainGameplayUI.Instance.PanelLittleVictory.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        TutorialManager.HideTutoMessage();
    }

    /// <summary>
    /// Same as the Tutorial0GameEvent helper: returns null for no destination, and the caller must
    /// destroy the hand to stop it.
    /// </summary>
    public static GameObject TutorialHandMove(BoardCase caseStart, BoardCase caseEnd)
    {
        if (caseEnd == null)
        {
            return null;
        }

        GameObject handMove = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Tutorial_Hand_move);
        handMove.transform.position = caseStart.transform.position;

        MainGameplay.Instance.StartCoroutine(MoveHandEnumerator(handMove, caseStart, caseEnd));
        return handMove;
    }

    /// <summary>
    /// Shows the hand, eases it to the end case in 0.5 s, hides it after 0.8 s and waits 0.6 s
    /// before repeating, until the hand is destroyed.
    /// </summary>
    static IEnumerator MoveHandEnumerator(GameObject hand, BoardCase caseStart, BoardCase caseEnd)
    {
        while (hand != null)
        {
            hand.GetComponent<SpriteRenderer>().enabled = true;
            hand.transform.position = caseStart.transform.position;
            LeanTween.move(hand, caseEnd.transform.position, 0.5f).setEaseInCubic();

            yield return new WaitForSeconds(0.8f);

            if (hand == null)
            {
                yield break;
            }

            hand.GetComponent<SpriteRenderer>().enabled = false;

            yield return new WaitForSeconds(0.6f);
        }
    }

    /// <summary>
    /// Reports at most one changed slot per call and updates only that slot. Indexes past
    /// PlayerGroups.Count are skipped.
    /// </summary>
    private bool GroupMoved()
    {
        for (int i = 0; i < m_caseGroups.Length; i++)
        {
            if (i >= MainGameplay.Instance.PlayerGroups.Count)
            {
                continue;
            }

            if (m_caseGroups[i] != MainGameplay.Instance.PlayerGroups[i].GetCase())
            {
                m_caseGroups[i] = MainGameplay.Instance.PlayerGroups[i].GetCase();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves vertically first, then horizontally, one step at a time. Returns null when the group
    /// has no case or is already on the target.
    /// </summary>
    private BoardCase GetCaseFromGroupToCase(HeroGroupView group, BoardCase boardCase)
    {
        if (group.GetCase() == null)
        {
            return null;
        }

        int x = boardCase.X - group.GetCase().X;
        int y = boardCase.Y - group.GetCase().Y;

        if (y > 0)
        {
            // Bouger en haut
            return MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X, group.GetCase().Y + 1);
        }
        else if (y < 0)
        {
            // Bouger en bas
            return MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X, group.GetCase().Y - 1);
        }

        if (x > 0)
        {
            // Bouger en droite
            return MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X + 1, group.GetCase().Y);
        }
        else if (x < 0)
        {
            // Bouger en gauche
            return MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X - 1, group.GetCase().Y);
        }

        return null;
    }
}
