/*
 * Shows one game event as a panel of up to three choice buttons, lets the player pick one, and
 * then closes the panel. Initialize fills the buttons from the event data. It also starts the
 * slide-in and arrow animations and, for one tutorial event, the tutorial sequence.
 * ElementFromConsequence turns each consequence into text and icons. ClickChoice then plays the
 * button animation, asks the event handler which consequence applies for percent choices, and
 * ClickChoiceEnumerator destroys the canvas. The m_clicked flag is shared by all of these: it
 * blocks further clicks and stops the arrow loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameEvent;
using Assets.Scripts.GameScreen;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

/// <summary>
/// Quest
/// </summary>
public class CanvasEvent : MonoBehaviour
{
    /// <summary>
    /// Waiting while the panel is open; ClickChoiceEnumerator switches it to Closed as soon as a
    /// choice is resolved, before the canvas is destroyed.
    /// </summary>
    public enum MessageState
    {
        Waiting = 0,
        Closed,
    }

    /// <summary>
    /// EventState, StateClick and ButtonClicked each expose a single constant equal to
    /// MessageState.Waiting.
    /// </summary>
    public static class EventState
    {
        public const MessageState NONE = MessageState.Waiting;
    }

    public static class StateClick
    {
        public const MessageState None = MessageState.Waiting;
    }

    public static class ButtonClicked
    {
        public const MessageState None = MessageState.Waiting;
    }

    /// <summary>
    /// Destroyed as a whole by ClickChoiceEnumerator once a choice has been resolved.
    /// </summary>
    public GameObject CanvasParent = null; // The canvas parent to get rid of when clicking on a choice
    /// <summary>
    /// Faded from its current alpha to 1 over 0.5 seconds in InitializeAnimation.
    /// </summary>
    public CanvasGroup Context = null; // To show/hide the panel

    public Image ImageIcon = null; // The image of the choice

    public TextMeshProUGUI TextDescription = null; // The text description

    /// <summary>
    /// Filled in order from slot 0; Initialize uses at most three slots, and ClickChoice and
    /// ButtonAnimation loop over the whole array.
    /// </summary>
    public EventChoiceButton[] Buttons = null; // The buttons panel

    public MessageState State = MessageState.Waiting; // The message state (waiting to close the panel)
    /// <summary>
    /// Set from the clicked button in ButtonAnimation; stays null until a choice is clicked.
    /// </summary>
    public SimpleQuestChoice Choice = null;// The choice that was clicked
    
    /// <summary>
    /// Chance gauges ordered from low to high; Initialize picks one by the left consequence's share
    /// of the chance.
    /// </summary>
    public List<Sprite> SpritesLuckLeft = null;
    public List<Sprite> SpritesLuckRight = null;

    /// <summary>
    /// Frame sets for a button's SpriteAnimation: blue for class-specialised choices, grey
    /// otherwise.
    /// </summary>
    public Sprite[] ButtonFlipGrey = null;
    public Sprite[] ButtonFlipBlue = null;

    public ShopButton ItemDisplay = null; // For events with items
    /// <summary>
    /// Event logic used for item rolls, hero lookups, choosing the consequence of percent choices
    /// and analytics.
    /// </summary>
    private SimpleGameEvent m_simpleEventHandler;

    /// <summary>
    /// Also set for the length of the tutorial. While it is true, InitializeAnimation's arrow loop
    /// does not run.
    /// </summary>
    private bool m_clicked = false; // set once a choice is clicked (blocks further clicks)

    /// <summary>
    /// Initialize the quest's data from the scene
    /// </summary>
    public void Initialize(SimpleGameEventInformation eventInformation, SimpleGameEvent simpleGameEvent)
    {
        // Puts the gameplay UI in menu mode; ClickChoiceEnumerator calls SetIsMenu(false) when the
        // panel closes.
        MainGameplayUI.Instance.SetIsMenu(true);

        m_simpleEventHandler = simpleGameEvent;
        ImageIcon.sprite = MainGameplay.Instance.Datas.GetEventSpriteByEnum(eventInformation.EventIcon);
        // Runs before any consequence is turned into an element, so the handler is ready for the
        // RollItem and GetHero calls in ElementFromConsequence.
        if (simpleGameEvent != null)
            simpleGameEvent.InitializeEvent();

        string question = String.Empty;
        // Events with a non-negative ID take their text from translation keys built from the ID,
        // such as EVENT_12_DESC. Other events use their raw Text.
        if (eventInformation.ID >= 0)
        {
            question = "EVENT_" + eventInformation.ID + "_DESC";
        }
        else
        {
            question = eventInformation.Text;
        }
        TranslationBase.SetText(TextDescription, question, String.Empty);

        // Counts choices the party qualifies for, including ones it can't afford; it is used only
        // by the four-choice rule below.
        int availableChoiceCount = GetAvailableChoiceCount(eventInformation);
        // Runs alongside the loop below; its first yield happens before the buttons are filled, so
        // the buttons are populated before any animation step uses them.
        StartCoroutine(InitializeAnimation(eventInformation));

        // consequenceIndex is the next free button slot; choiceIndex is the position in the full
        // choice list, hidden choices included, so translation keys follow the data order.
        int consequenceIndex = 0;
        int choiceIndex = 0;
        foreach (SimpleQuestChoice choice in eventInformation.Choices)
        {
            // True when a RemoveGold consequence costs more than the player's gold and the
            // choice's class condition, if any, is met. Such a button stays visible but is
            // disabled and darkened.
            if (!CheckConsequenceAvailable(choice) &&
                (choice.Condition != GameEventChoiceCondition.ClassCondition || GameplayTools.HasClass(choice.ClassCondition)))
            {
                // With four qualifying choices, an unaffordable choice that would fill the third
                // slot is skipped entirely. The slot stays free for the next choice, and only
                // choiceIndex advances.
                if (consequenceIndex == 2 && availableChoiceCount == 4)
                {
                    ++choiceIndex;
                    continue;
                }

                Buttons[consequenceIndex].GetComponent<Button>().enabled = false;
                GraphicsTool.DarkenUIAllChildTextBlack(Buttons[consequenceIndex].transform);
            }

            // Class Specialization
            bool classSpecialization = choice.Condition == GameEventChoiceCondition.ClassCondition &&
                                       GameplayTools.HasClass(choice.ClassCondition);

            // Choices with a class condition the party lacks get no slot. Their slot is hidden,
            // and the next visible choice reuses it.
            if (choice.Condition == GameEventChoiceCondition.None || classSpecialization)
            {
                Buttons[consequenceIndex].gameObject.SetActive(true);

                if (eventInformation.ID >= 0)
                {
                    // Uses choiceIndex + 1, so with choices [A, B with a missing class, C], C
                    // appears on slot 1 with key EVENT_n_CHOICE_3.
                    question = "EVENT_" + eventInformation.ID + "_CHOICE_" + (choiceIndex + 1);
                }
                else
                {
                    question = choice.Text;
                }
                question = "~ " + TranslationBase.Instance.GetTranslationFor(question) + " ~";

                // Class-specialised choices get the condition colour, the class icon beside the
                // title, the class background and pressed sprites, and blue flip frames.
                if (classSpecialization)
                {
                    Buttons[consequenceIndex].SetElementsColor(Buttons[consequenceIndex].ColorClassCondition);

                    Buttons[consequenceIndex].ChoiceTitleElement.SetElement(
                        question,
                        HeroInformations.Instance.GetDefaultSprite(choice.ClassCondition));

                    // spriteState is a struct, so it is copied, edited and assigned back for the
                    // pressed sprite to take effect.
                    var state = Buttons[consequenceIndex].ButtonComponent.spriteState;
                    state.pressedSprite = Buttons[consequenceIndex].SpriteClassConditionPressed;
                    Buttons[consequenceIndex].ButtonComponent.spriteState = state;
                    Buttons[consequenceIndex].ImageBackground.sprite = Buttons[consequenceIndex].SpriteClassCondition;
               
                    Buttons[consequenceIndex].SpriteAnimationComponent.Sprites = ButtonFlipBlue ;
                }
                else
                {
                    Buttons[consequenceIndex].ChoiceTitleElement.SetElement(question);
                    Buttons[consequenceIndex].SpriteAnimationComponent.Sprites = ButtonFlipGrey ;
                }

                if (!choice.IsPercentChoice)
                {
                    // Two or more fixed consequences are shown as a left/right pair from the first
                    // two, and the single-consequence element is hidden. Otherwise only the first
                    // consequence is shown.
                    if (choice.Consequences.Count > 1)
                    {
                        Buttons[consequenceIndex].ParentAndConsequence.SetActive(true);
                        Buttons[consequenceIndex].ChoiceElementAndLeft.SetElement(
                            ElementFromConsequence(choice.Consequences[0]));
                        Buttons[consequenceIndex].ChoiceElementAndRight.SetElement(
                            ElementFromConsequence(choice.Consequences[1]));
                        Buttons[consequenceIndex].HideOnly();
                    }
                    else
                    {
                        Buttons[consequenceIndex].ChoiceElementOnly.SetElement(
                            ElementFromConsequence(choice.Consequences[0]));
                    }
                }
                else
                {
                    // Percent choices need at least two consequences; with fewer, an error is
                    // logged and the button keeps no consequence display.
                    if (choice.Consequences.Count < 2)
                    {
                        Debug.LogError("not enough consequences event " + simpleGameEvent.EventIndex + " " +
                                       choice.Text);
                    }
                    else
                    {
                        Buttons[consequenceIndex].ChoiceElementOnly.gameObject.SetActive(false);

                        Buttons[consequenceIndex].ParentPercentConsequence.SetActive(true);
                        Buttons[consequenceIndex].ChoiceElementPercentLeft.SetElement(
                            ElementFromConsequence(choice.Consequences[0]));
                        Buttons[consequenceIndex].ChoiceElementPercentRight.SetElement(
                            ElementFromConsequence(choice.Consequences[1]));

                        // The left chance is (ConsequencePercent + LuckBonus) * LuckModifier,
                        // clamped to 0..100. The right side gets the rest. For example, 30% with
                        // no bonus and a modifier of 1 gives factors 0.3 and 0.7.
                        float leftPercent = Mathf.Clamp(
                            ((choice.Consequences[0].ConsequencePercent + MainGameplay.Instance.LuckBonus) *
                             MainGameplay.Instance.LuckModifier), 0f, 100f);
                        float leftFactor = leftPercent / 100f;
                        float rightFactor = 1f - leftFactor;

                        // The step comes from the left list's count. With 5 sprites the step is
                        // 0.2, so 0.3 gives index 1 and 0.7 gives index 3. A factor of 1.0 gives
                        // 5, which Min clamps to the last index.
                        float stepFactor = (1f / SpritesLuckLeft.Count);
                        int leftSpriteIndex = Mathf.Min(Mathf.FloorToInt(leftFactor / stepFactor), SpritesLuckLeft.Count - 1);
                        int rightSpriteIndex = Mathf.Min(Mathf.FloorToInt(rightFactor / stepFactor), SpritesLuckRight.Count - 1);
                        
                        Buttons[consequenceIndex].ImagePercentConsequence0.sprite = SpritesLuckLeft[leftSpriteIndex];
                        Buttons[consequenceIndex].ImagePercentConsequence1.sprite = SpritesLuckRight[rightSpriteIndex];
                    }
                }

                // Stored on the button so that ClickChoice and ButtonAnimation can read the choice
                // back from the clicked slot.
                Buttons[consequenceIndex].Choice = choice;

                ++consequenceIndex;
                // Only three slots are filled; any later choices are ignored.
                if (consequenceIndex == 3)
                    break;
            }
            else
            {
                // Hides the slot this unqualified choice would have taken; the next visible choice
                // reactivates it.
                Buttons[consequenceIndex].gameObject.SetActive(false);
            }

            ++choiceIndex;
        }

        // tuto (only for the secret event, after the victory of the first battle)
        if (AdventureManager.Instance != null &&
            AdventureManager.Instance.CurrentAdventure != null &&
            AdventureManager.Instance.CurrentAdventure.TutorialIndex == 2 &&
            eventInformation.ID == 6002) // first id of event choice in text csv
        {
            // Runs only on event 6002 while the current adventure is at tutorial step 2.
            StartCoroutine(EventTutorial());
        }
    }

    /// <summary>
    /// Tutorial for the event
    /// </summary>
    public IEnumerator EventTutorial()
    {
        // Shows seven messages, TUTO_EVENT_00 to TUTO_EVENT_06, in turn. Each one waits until
        // TutorialManager stops waiting on it before the next is shown.
        CanvasTutoMessage message = null;
        Highlight highlight = null;

        // "block" the buttons
        m_clicked = true;

        for (int i = 0; i < 7; i++)
        {
            message = TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("TUTO_EVENT_0" + i), GuardExpression.Happy);

            // hide the speech bubble
            if (i >= 4)
                message.HideGuard();

            // show highlight
            if (i == 5)
            {
                // No highlight is made for step 5, and the reference is not overwritten, so the
                // step 4 highlight stays on screen through step 5.
                ShowHighlight(i);
            }
            else
            {
                highlight = ShowHighlight(i);
            }

            // wait
            do
            {
                yield return new WaitForEndOfFrame();
            } while (TutorialManager.IsWaitingMessage());

            // destroy highlight
            if (i != 4 && highlight != null)
            {
                // The step 4 highlight is kept past step 4 and killed at the end of step 5; every
                // other highlight is removed after its own step.
                highlight.Kill();
                highlight = null;
            }
        }

        // destroy tuto button if needed
        if (message != null)
            Destroy(message.gameObject);

        // Releases the click lock so the player can pick a choice.
        m_clicked = false;
    }

    /// <summary>
    /// Steps 2, 3 and 6 frame buttons 0, 1 and 2 with the button highlight. Step 4 places the shop
    /// highlight on button 2's class sprite. Other steps create nothing and return null.
    /// </summary>
    public Highlight ShowHighlight(int index)
    {
        Highlight highlight = null;
        Transform prefab = null;

        // instatiate highlight
        if (index >= 2 && index != 5)
        {
            prefab = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, index == 4 ? ResourcesUI.TutoShopHighlight : ResourcesUI.TutoButtonHighlight).transform;
            prefab.transform.SetParent(this.gameObject.transform, false);
            // First sibling, so the highlight is drawn behind the panel's other children.
            prefab.transform.SetAsFirstSibling();
            highlight = prefab.GetComponent<Highlight>();
        }
        
        // set position
        if(index == 2)
        {
            // The world position is taken from the button, then a small local nudge is added after
            // resizing to the button frame.
            prefab.transform.position = Buttons[0].transform.position;
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector3(443, 490);
            prefab.GetComponent<RectTransform>().localPosition = prefab.GetComponent<RectTransform>().localPosition + new Vector3(-1, -2.5f, 0);
        }
        else if(index == 3)
        {
            prefab.transform.position = Buttons[1].transform.position;
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector3(443, 490);
            prefab.GetComponent<RectTransform>().localPosition = prefab.GetComponent<RectTransform>().localPosition + new Vector3(-1, -2.5f, 0);
        }
        else if(index == 4)
        {
            prefab.transform.position = Buttons[2].GetClassSprite().position;
            prefab.GetComponent<RectTransform>().localPosition = prefab.GetComponent<RectTransform>().localPosition + new Vector3(-4, 14.28f, 0);
        }
        else if (index == 6)
        {
            prefab.transform.position = Buttons[2].transform.position;
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector3(443, 490);
            prefab.GetComponent<RectTransform>().localPosition = prefab.GetComponent<RectTransform>().localPosition + new Vector3(-1, -2.5f, 0);
        }

        return highlight;
    }

    public IEnumerator InitializeAnimation(SimpleGameEventInformation eventInformation)
    {
        // Counts visible buttons by the same class rule as GetAvailableChoiceCount, capped at the
        // three slots Initialize fills.
        int buttonCount = 0;
        foreach (SimpleQuestChoice choice in eventInformation.Choices)
        {
            if (choice.Condition == GameEventChoiceCondition.ClassCondition)
            {
                if (GameplayTools.HasClass(choice.ClassCondition))
                    buttonCount++;
            }
            else
            {
                buttonCount++;
            }
        }

        if (buttonCount > 3)
            buttonCount = 3;


        LeanTween.alphaCanvas(Context, 1f, 0.5f);

        for (int i = 0; i < buttonCount; i++)
        {
            // Buttons start alternately 160 units left and right (-160, +160, -160) before sliding
            // to the centre; arrows are hidden and reset to the 132 width.
            float offset = (i%2 == 0 ? -1 : 1);
            Buttons[i].transform.SetLocalX(offset * 160);
            Buttons[i].Arrow.gameObject.SetActive(false);
            Buttons[i].Arrow.rectTransform.sizeDelta =
                new Vector2(132, Buttons[i].Arrow.rectTransform.sizeDelta.y);
        }

        yield return new WaitForSeconds(0.7f);

        for (int i = 0; i < buttonCount; i++)
        {
            // Staggered by 0.25 seconds per button, so with three buttons the slides start at 0,
            // 0.25 and 0.5 seconds.
            StartCoroutine(ButtonMovement(Buttons[i].gameObject, 0.25f * i));
        }

        // Waits until the last slide is under way, for example 2 * 0.25 + 0.2 = 0.7 seconds for
        // three buttons, before starting the arrow cycle.
        yield return new WaitForSeconds((buttonCount -1) * 0.25f + 0.2f) ;

        int buttonIndex = 0;
        // Every 0.6 seconds the arrow moves to the next button, wrapping to the first, and shrinks
        // from 132 to 116 wide. It stops once a click or the tutorial sets m_clicked.
        while (!m_clicked)
        {
            for (int i = 0; i < buttonCount; i++)
            {
                if (buttonIndex == i)
                {
                    Buttons[i].Arrow.gameObject.SetActive(true);

                    LeanTween.size(Buttons[i].Arrow.rectTransform, new Vector2(116, Buttons[i].Arrow.rectTransform.sizeDelta.y),
                        0.2f).setEaseOutCubic();
                }
                else
                {
                    Buttons[i].Arrow.gameObject.SetActive(false);
                    Buttons[i].Arrow.rectTransform.sizeDelta = new Vector2(132,
                        Buttons[i].Arrow.rectTransform.sizeDelta.y);
                }
            }

            yield return new WaitForSeconds(0.6f);
            buttonIndex += 1;
            if (buttonIndex >= buttonCount)
                buttonIndex = 0;
        }
    }

    /// <summary>
    /// Waits for the stagger delay, plays the slide sound, then eases the button to local X 0 over
    /// 0.3 seconds.
    /// </summary>
    private IEnumerator ButtonMovement(GameObject btn, float delay)
    {
        yield return new WaitForSeconds(delay);

        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_TextBox_slide_01");
        LeanTween.moveLocalX(btn, 0, 0.3f).setEaseOutCubic();
    }

    public void InitializeItem(HeroItem item)
    {
        ItemDisplay.Initialize(item);
    }

    /// <summary>
    /// Counts every choice except those whose class condition the party does not meet;
    /// affordability is not checked here.
    /// </summary>
    private int GetAvailableChoiceCount(SimpleGameEventInformation eventInformation)
    {
        int count = 0;
        foreach (SimpleQuestChoice choice in eventInformation.Choices)
        {
            if (choice.Condition == GameEventChoiceCondition.ClassCondition &&
                !GameplayTools.HasClass(choice.ClassCondition))
            {
                continue;
            }

            count++;
        }

        return count;
    }

    /// <summary>
    /// Returns false if any RemoveGold consequence asks for more gold than the player has; all
    /// other consequence types count as available.
    /// </summary>
    private bool CheckConsequenceAvailable(SimpleQuestChoice choice)
    {
        foreach (SimpleQuestConsequence consequence in choice.Consequences)
        {
            if (consequence.ConsequenceType == GameEventConsequenceType.RemoveGold)
            {
                if (PlayerGameplay.Instance.Gold < consequence.ConsequenceAmount)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds the text, up to two icons with their scales, and a vertical offset shown for one
    /// consequence. Types not matched below, such as RemoveLevelClass, give empty text and no
    /// icons.
    /// </summary>
    private ChoiceElementDescription ElementFromConsequence(SimpleQuestConsequence consequence)
    {
        string text = string.Empty;
        Sprite sprite0 = null;
        Sprite sprite1 = null;

        float scale0 = 1f;
        float scale1 = 1f;
        float offset = 0f ;
        
        if (consequence.ConsequenceType == GameEventConsequenceType.AddGold)
        {
            // Gold amounts are scaled by GoldMultiplier and truncated, so 15 gold at 1.5 shows "+
            // 22".
            text = string.Format("+ {0} ",
                (int) (consequence.ConsequenceAmount * MainGameplay.Instance.GoldMultiplier));
            sprite0 = MainGameplay.Instance.Datas.EventCoinSprite;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddLife)
        {
            text = string.Format("+ {0} ",
                GetGlobalValue(consequence.ConsequenceGlobalValue));
            sprite0 = MainGameplay.Instance.Datas.EventHeartSprite;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.RemoveLife)
        {
            text = string.Format("- {0} ",
                GetGlobalValue(consequence.ConsequenceGlobalValue));
            sprite0 = MainGameplay.Instance.Datas.EventHeartSprite;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.Continue)
        {
            text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_CONTINUE");
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.Fight ||
                    consequence.ConsequenceType == GameEventConsequenceType.FightMultipleMob)
        {
            text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_FIGHT");
            sprite0 = MainGameplay.Instance.Datas.EventSwordSprite;
        }
            else if (consequence.ConsequenceType == GameEventConsequenceType.RemoveGold)
        {
            text = string.Format("- {0} ",
                (int) (consequence.ConsequenceAmount * MainGameplay.Instance.GoldMultiplier));
            sprite0 = MainGameplay.Instance.Datas.EventCoinSprite;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.RemoveHero)
        {
            // Shows the handler's hero class icon next to a door, falling back to the Peasant icon
            // when there is no hero.
            HeroView hero = m_simpleEventHandler.GetHero();
            if (hero != null)
            {
                sprite0 = GetSpriteFromClass(hero.ClassType);
            }
            else
            {
                sprite0 = GetSpriteFromClass(HeroClass.Peasant);
            }

            sprite1 = MainGameplay.Instance.Datas.EventDoorSprite;
            scale0 = 0.8f;
            scale1 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddItemCommon)
        {
            text = "+ ";
            // Building the display rolls the item on the handler, so the item shown is the one
            // GetItem returns for this consequence.
            m_simpleEventHandler.RollItem(consequence);
            HeroItem item = m_simpleEventHandler.GetItem(consequence);
            sprite0 = GetSpriteFromItemPower(item.Power);
            scale0 = 0.7f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddItemRare)
        {
            text = "+ ";
            m_simpleEventHandler.RollItem(consequence);
            HeroItem item = m_simpleEventHandler.GetItem(consequence);
            sprite0 = GetSpriteFromItemPower(item.Power);
            scale0 = 0.7f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddItemEpic)
        {
            text = "+ ";
            m_simpleEventHandler.RollItem(consequence);
            HeroItem item = m_simpleEventHandler.GetItem(consequence);
            sprite0 = GetSpriteFromItemPower(item.Power);
            scale0 = 0.7f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddItemLegendary)
        {
            text = "+ ";
            m_simpleEventHandler.RollItem(consequence);
            HeroItem item = m_simpleEventHandler.GetItem(consequence);
            sprite0 = GetSpriteFromItemPower(item.Power);
            scale0 = 0.7f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddRelic)
        {
            text = "+ ";
            HeroItem item = m_simpleEventHandler.GetUniqueItem(consequence);
            sprite0 = GetSpriteFromItemPower(item.Power);
            scale0 = 0.7f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddItemByID)
        {
            text = "+ ";
            // Looks up the item by the ID stored in ConsequenceAmount and hands it to the handler,
            // which GetUniqueItem then reads back to show the item's own sprite.
            m_simpleEventHandler.SetItem(ItemsManager.Instance.GetItem((int)consequence.ConsequenceAmount));
            HeroItem item = m_simpleEventHandler.GetUniqueItem(consequence);
            sprite0 = item.GetDescription().Sprite;
            scale0 = 0.7f;
            offset = 4f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddHeroClass)
        {
            text = string.Format("+ {0} ", (int) consequence.ConsequenceAmount);
            sprite0 = GetSpriteFromClass(consequence.ConsequenceClass);
            scale0 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddHero)
        {
            HeroInformation heroInfo = m_simpleEventHandler.GetHeroInfo();
            text = string.Format("+ {0} ", (int) consequence.ConsequenceAmount);
            if (heroInfo != null)
            {
                sprite0 = GetSpriteFromClass(heroInfo.ClassType);
            }
            else
            {
                sprite0 = GetSpriteFromClass(HeroClass.Peasant);
            }
            scale0 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.Benediction)
        {
            text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_BENEDICTION");
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.Malediction)
        {
            text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_MALEDICTION");
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.BigMalediction)
        {
            text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_MALEDICTION");
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddLevelClass)
        {
            text = string.Format("+ {0} level: ", consequence.ConsequenceAmount);
            sprite0 = GetSpriteFromClass(consequence.ConsequenceClass);
            scale0 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.RemoveLevelClass)
        {
            Debug.Log(string.Format("Remove level not implemented"));
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.AddLifeClass)
        {
            text = string.Format("+ {0} ",
                GetGlobalValue(consequence.ConsequenceGlobalValue));
            sprite0 = MainGameplay.Instance.Datas.EventHeartSprite;
            sprite1 = GetSpriteFromClass(consequence.ConsequenceClass);
            scale1 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.RemoveLifeClass)
        {
            text = string.Format("- {0} ",
                GetGlobalValue(consequence.ConsequenceGlobalValue));
            sprite0 = MainGameplay.Instance.Datas.EventHeartSprite;
            sprite1 = GetSpriteFromClass(consequence.ConsequenceClass);
            scale1 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.RemovePercentGold)
        {
            // Integer percent of current gold. For example, 250 gold at 10 removes 25, while 5
            // gold at 10 gives 0, which is shown as the continue text instead.
            int goldToRemove = (PlayerGameplay.Instance.Gold * (int)consequence.ConsequenceAmount) / 100;
            if (goldToRemove > 0)
            {
                text = string.Format("- {0} ",
                                    goldToRemove);
                sprite0 = MainGameplay.Instance.Datas.EventCoinSprite;
            }
            else
            {
                text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_CONTINUE");
            }
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.RemoveLifeExHero)
        {
            text = string.Format("- {0} ",
                    GetGlobalValue(consequence.ConsequenceGlobalValue));
            sprite0 = MainGameplay.Instance.Datas.EventHeartSprite;
            // Assumes GetHero returns a hero here; unlike RemoveHero, there is no Peasant
            // fallback.
            sprite1 = GetSpriteFromClass(m_simpleEventHandler.GetHero().ClassType);
            scale1 = 0.8f;
        }
        else if (consequence.ConsequenceType == GameEventConsequenceType.Event)
        {
            text = TranslationBase.Instance.GetTranslationFor("EVENT_CONSEQ_EVENT");
        }

        return new ChoiceElementDescription(text, sprite0, sprite1)
        {
            Sprite0Scale = scale0,
            Sprite1Scale = scale1,
            YOffset = offset
        };
    }

    /// <summary>
    /// index is the button slot, not the position in the event's choice list. Only the first click
    /// is accepted; m_clicked stays set because the panel is destroyed afterwards.
    /// </summary>
    public void ClickChoice(int index)
    {
        if (m_clicked)
            return;
        m_clicked = true;
        
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].Arrow.gameObject.SetActive(false);
        }

        // Logs the chosen slot and its choice's Text before the animation starts.
        AnalyticsTool.ChooseEvent(m_simpleEventHandler, index, Buttons[index].Choice.Text);
        StartCoroutine(ButtonAnimation(index));
    }

    private IEnumerator ButtonAnimation(int index)
    {
        Choice = Buttons[index].Choice;

        // Fades out every other button. A clicked percent button plays its dice animation, fades
        // its percent groups and moves the result element up by 2.5.
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (i != index)
            {
                LeanTween.alphaCanvas(Buttons[i].Canvas, 0f, 0.25f);
            }
            else if (Choice.IsPercentChoice)
            {
                Buttons[index].DiceAnim.PlayOnce();
                Buttons[index].HidePercentAlpha();
                Buttons[index].OffsetResult(2.5f);
            }
        }

        if(Choice.IsPercentChoice)
        {
            yield return new WaitForSeconds(0.6f);
            // The handler picks the outcome after the 0.6 second dice wait. Index 0 keeps the left
            // consequence; any other value keeps the right one, which is copied into the result
            // element.
            int choiceIndex = m_simpleEventHandler.ChooseConsequence(Choice);
            Buttons[index].ShowPercentResult(0.4f);
            Buttons[index].ShowResult(false);
            if (choiceIndex == 0)
            {
                Buttons[index].ChoiceElementPercentRight.gameObject.SetActive(false);
                Buttons[index].ChoiceElementResult.SetElement(Buttons[index].ChoiceElementPercentLeft.GetElement());
            }
            else
            {
                Buttons[index].ChoiceElementPercentLeft.gameObject.SetActive(false);
                Buttons[index].ChoiceElementResult.SetElement(Buttons[index].ChoiceElementPercentRight.GetElement());
            }
            // Percent results stay visible 1.5 seconds before the panel closes; fixed choices
            // close on the next frame.
            StartCoroutine(ClickChoiceEnumerator(1.5f));
        }
        else
        {
            // The result copies the single-consequence element.
            Buttons[index].ChoiceElementResult.SetElement(Buttons[index].ChoiceElementOnly.GetElement());
            StartCoroutine(ClickChoiceEnumerator());
        }
    }

    internal int GetGlobalValue(AttackType type)
    {
        return MainGameplay.Instance.Datas.GetStatValue(type);
    }
    
    private IEnumerator ClickChoiceEnumerator(float timer = 0f)
    {
        // Marks the panel as closed immediately, so other code can see it before the delayed
        // destroy.
        State = MessageState.Closed;

        yield return new WaitForSeconds(timer);

        MainGameplayUI.Instance.SetIsMenu(false);
        Destroy(CanvasParent);
    }

    /// <summary>
    /// Maps classes to fixed slots 0 to 12 in EventClassSprite, so that array must follow this
    /// order. Classes not listed fall back to slot 0, the Archer slot.
    /// </summary>
    private Sprite GetSpriteFromClass(HeroClass heroClass)
    {
        int index = 0;

        if (heroClass == HeroClass.Archer)
        {
            index = 0;
        }
        else if (heroClass == HeroClass.FireMagician)
        {
            index = 1;
        }
        else if (heroClass == HeroClass.Warrior)
        {
            index = 2;
        }
        else if (heroClass == HeroClass.Ninja)
        {
            index = 3;
        }
        else if (heroClass == HeroClass.ManaHealer)
        {
            index = 4;
        }
        else if (heroClass == HeroClass.Healer)
        {
            index = 5;
        }
        else if (heroClass == HeroClass.Bard)
        {
            index = 6;
        }
        else if (heroClass == HeroClass.Barbarian)
        {
            index = 7;
        }
        else if (heroClass == HeroClass.Merchant)
        {
            index = 8;
        }
        else if (heroClass == HeroClass.Necromancer)
        {
            index = 9;
        }
        else if (heroClass == HeroClass.Peasant)
        {
            index = 10;
        }
        else if (heroClass == HeroClass.Sheep)
        {
            index = 11;
        }
        else if (heroClass == HeroClass.Vampyr)
        {
            index = 12;
        }

        return MainGameplay.Instance.Datas.EventClassSprite[index];
    }

    private Sprite GetSpriteFromItemPower(ItemDescription.ItemPower power)
    {
        // Powers past the end of EventItemSpritePower log a message and use the first sprite
        // instead.
        if ((int)power >= MainGameplay.Instance.Datas.EventItemSpritePower.Length)
        {
            Debug.Log("No Event sprite for items of this power: " + power);
            return MainGameplay.Instance.Datas.EventItemSpritePower[0];
        }
        return MainGameplay.Instance.Datas.EventItemSpritePower[(int)power];
    }
}
