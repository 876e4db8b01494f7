/*
 * Runs the first tutorial encounter with only the warrior on the board. Start hides the magician
 * and archer, moves the warrior to case (1,0), puts a ground button on board case 7 with a
 * highlight, and places a closed door at the enemy position. It shows a greeting, then a move
 * prompt, and while the player stays idle it shows an animated hand that points one step toward a
 * free button. OnGameplayEvent ends the tutorial: an enabled button event sets
 * m_tutorialCompleted, opens the door, moves on to the next location and removes the button and
 * highlight. Start's loops check that flag to stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class Tutorial0GameEvent : BaseGameEvent
{
    /// <summary>
    /// Opened or closed by button events. OnGameplayEvent does nothing to it while it is null.
    /// </summary>
    protected ActorView m_shieldDoor;

    List<BaseBoardItem> m_gameplayButtons;

    Transform m_buttonHighlight;

    public override EventTypeIcon Icon
    {
        get
        {
            return EventTypeIcon.None;
        }
    }

    /// <summary>
    /// Last seen case for each player group index, used by GroupMoved. Only slot 0 is seeded here.
    /// </summary>
    private BoardCase[] m_caseGroups;

    /// <summary>
    /// Set only by OnGameplayEvent. Every waiting loop in Start checks it.
    /// </summary>
    private bool m_tutorialCompleted = false;

    public override IEnumerator Start(GameHistoryManager manager)
    {
        TutorialManager.GameOver = false;
        MainGameplayUI.Instance.PanelNormal.SetActive(false);

        HeroGroupView groupMagician = MainGameplay.Instance.GetGroup(HeroClass.FireMagician);
        HeroGroupView groupArcher = MainGameplay.Instance.GetGroup(HeroClass.Archer);
        HeroGroupView groupWarrior = MainGameplay.Instance.GetGroup(HeroClass.Warrior);
        groupMagician.SetCase(null);
        groupMagician.HideRenderer();
        groupMagician.HideBars();
        groupArcher.SetCase(null);
        groupArcher.HideRenderer();
        groupArcher.HideBars();
        groupWarrior.HideBars();
        // Stops any tween on the warrior's first unit so that it does not keep moving the unit
        // after the teleport.
        LeanTween.cancel(groupWarrior.Units.ToArray()[0].gameObject);
        groupWarrior.Teleport(MainGameplay.Instance.Board.GetCaseAt(1, 0));


        //Instantiate button
        m_gameplayButtons = new List<BaseBoardItem>();
        // This button is the only entry in the list, so GetFreeButton can only return this button
        // or null.
        m_gameplayButtons.Add(MainGameplay.Instance.Board.Cases[7].SetItemOnCase(ResourcesFight.Button_ground));
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(m_gameplayButtons[0].gameObject);

        //Button highlight icon
        m_buttonHighlight = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.ButtonGroundHighlight).transform;
        m_buttonHighlight.position = m_gameplayButtons[0].transform.position;
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(m_buttonHighlight.gameObject);


        m_shieldDoor = ResourcesManager.Instance.Instantiate<ActorView>(ResourcesCollection.Fight, ResourcesFight.BombableDoor);
        m_shieldDoor.transform.position = MainGameplay.Instance.GetPosition("EnemyPosition");
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(m_shieldDoor.gameObject);

        m_caseGroups = new BoardCase[3];
        m_caseGroups[0] = MainGameplay.Instance.Board.Cases[0];

        TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_HELLO", new string[0]), GuardExpression.Happy, true);

        // Waits one frame at a time until the greeting is dismissed, and ends early if the button
        // was pressed during that time.
        while (TutorialManager.IsWaitingMessage())
        {
            yield return new WaitForEndOfFrame();

            if (m_tutorialCompleted == true)
            {
                yield break;
            }
        }


        if(TutorialManager.GameOver == true)
        {
            yield break;
        }

        TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_MOVE", new string[0]), GuardExpression.Pointing, false);

        // Starting at 25 makes the first pass always show a hint. Whether or not a group has
        // moved, count is already 25 or more after the first poll. Later passes start from 0, so a
        // hint appears after 25 idle polls of 0.1 s, about 2.5 s.
        int count = 25;

        while (m_tutorialCompleted == false)
        {
            while (GroupMoved() == false)
            {
                yield return new WaitForSeconds(0.1f);
                count++;
                if (count >= 25 || m_tutorialCompleted == true)
                {
                    break;
                }
            }

            if (count >= 25)
            {
                HeroGroupView group = GetGroupNotOnCase();

                BaseBoardItem button = GetFreeButton();

                BoardCase caseDestination = GetCaseFromGroupToButton(group, button);

                // When no group, no free button or no step can be found, it waits 0.1 s and tries
                // again. Count is not reset, so the next pass tries a hint at once.
                if (caseDestination == null)
                {
                    yield return new WaitForSeconds(0.1f);
                    continue;
                }

                var tutoHand = TutorialHandMove(group.GetCase(), caseDestination);

                // The hand stays up until any tracked group changes case.
                while (GroupMoved() == false)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                count = 0;
                if (tutoHand)
                {
                    // Destroying the hand also ends MoveHandEnumerator, which checks the object
                    // for null.
                    GameObject.Destroy(tutoHand);
                }
            }
        }

        TutorialManager.HideTutoMessage();
    }

    /// <summary>
    /// Returns null and shows nothing when there is no destination. Otherwise the looping animation
    /// runs on MainGameplay, and it goes on until the caller destroys the returned object.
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
    /// Each cycle lasts 1.4 s: the hand shows, jumps to the start case, eases to the end case in
    /// 0.5 s, stays 0.8 s after the move starts, then hides for 0.6 s. The null check after the
    /// wait is needed because the hand may be destroyed during the wait; Unity compares a destroyed
    /// object as equal to null.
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
    /// Returns the first group whose case has no item on it. Groups that are on no case are
    /// skipped. Returns null if no group qualifies.
    /// </summary>
    private HeroGroupView GetGroupNotOnCase()
    {
        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            if (group.GetCase() == null)
            {
                continue;
            }

            if (group.GetCase().CurrentItemOnTile == null)
            {
                return group;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first button whose case has no group standing on it, or null if every button is
    /// covered.
    /// </summary>
    private BaseBoardItem GetFreeButton()
    {
        foreach (BaseBoardItem item in m_gameplayButtons)
        {
            if (item.CurrentCase.CurrentGroup == null)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns one step toward the button, vertical first and then horizontal. Example: group at
    /// (1,0), button at (2,2), so y is 2 and the result is (1,1). When the positions match, it logs
    /// and returns null.
    /// </summary>
    private BoardCase GetCaseFromGroupToButton(HeroGroupView group, BaseBoardItem button)
    {
        if (group == null || group.GetCase() == null || button == null)
        {
            return null;
        }
        int x = button.CurrentCase.X - group.GetCase().X;
        int y = button.CurrentCase.Y - group.GetCase().Y;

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

        Debug.LogError("wtf");
        return null;
    }

    /// <summary>
    /// Compares each slot with the player group at the same index. On the first difference it
    /// stores the new case and returns true, so each call reports one change; other changes show up
    /// on later calls. Slots past the group count are skipped.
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

    internal override void OnGameplayEvent(BaseGameplayEvent gameplayEvent)
    {
        // Once completed, further button events are ignored, so the door stays open.
        if (m_tutorialCompleted == true)
        {
            return;
        }

        var buttonEvent = gameplayEvent as ButtonStateGameplayEvent;

        if (buttonEvent != null)
        {
            if (m_shieldDoor != null)
            {
                if (buttonEvent.Enabled == true)
                {
                    // The flag is set first, so the loops in Start end on their next check.
                    m_tutorialCompleted = true;
                    //Open door
                    m_shieldDoor.SetState("Open");
                    m_shieldDoor.PlayAction("Open", false);

                    TutorialManager.HideTutoMessage();
                    MainGameplay.Instance.GameHistory.ShowNextLocation();
                    foreach (BaseBoardItem button in m_gameplayButtons)
                    {
                        GameObject.Destroy(button.gameObject);
                    }

                    if (m_buttonHighlight != null)
                    {
                        GameObject.Destroy(m_buttonHighlight.gameObject);
                    }

                    // Clearing after the destroy calls leaves GetFreeButton nothing to return.
                    m_gameplayButtons.Clear();
                }
                else
                {
                    //Close door
                    m_shieldDoor.SetState("Close");
                    m_shieldDoor.PlayAction("Close", false);
                }
            }
        }
    }
}
