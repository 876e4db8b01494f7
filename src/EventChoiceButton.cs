/*
 * One choice slot on the event panel. It holds a title, three ways to show consequences (a single
 * element, an "and" pair and a percent pair with chance gauges) and a result element. CanvasEvent
 * fills these parts when building the panel. On a click, it uses the hide and show methods to fade
 * the percent parts and swap the consequences for the result.
 */
using Assets.Scripts.GameEvent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class EventChoiceButton : MonoBehaviour
{
    public GameObject Content = null;

    public EventChoiceElement ChoiceTitleElement = null;
    public EventChoiceElement ChoiceElementOnly = null;
    public EventChoiceElement ChoiceElementAndLeft = null;
    public EventChoiceElement ChoiceElementAndRight = null;
    public EventChoiceElement ChoiceElementPercentLeft = null;
    public EventChoiceElement ChoiceElementPercentRight = null;
    public EventChoiceElement ChoiceElementResult = null;

    public Image ImageBackground = null;

    public GameObject ParentPercentConsequence = null;
    public GameObject ParentAndConsequence = null;

    public Image ImagePercentConsequence0 = null;
    public Image ImagePercentConsequence1 = null;
    public Sprite SpriteClassCondition = null;
    public Sprite SpriteClassConditionPressed = null;

    public SimpleQuestChoice Choice = null;
    public Button ButtonComponent = null;

    public SpriteAnimation SpriteAnimationComponent = null;

    public CanvasGroup Canvas = null;

    public Color ColorClassCondition;

    public Image Arrow;

    public SpriteAnimation DiceAnim;

    public List<CanvasGroup> PercentGroupsToHide = null;

    public CanvasGroup ResultGroup = null;

    public void StartFlipAnim()
    {
        if (SpriteAnimationComponent != null)
        {
            SpriteAnimationComponent.PlayOnce();
        }
    }

    /// <summary>
    /// Fades every group in PercentGroupsToHide to transparent; the groups stay active.
    /// </summary>
    public void HidePercentAlpha(float time = 0.2f)
    {
        foreach (CanvasGroup group in PercentGroupsToHide)
        {
            LeanTween.alphaCanvas(group, 0f, time);
        }
    }

    /// <summary>
    /// Resets the result group to transparent before fading it in, so it always appears from zero.
    /// </summary>
    public void ShowPercentResult(float time = 0.2f)
    {
        ResultGroup.alpha = 0;
        LeanTween.alphaCanvas(ResultGroup, 1f, time);
    }

    public void ShowResult(bool hideDice = true)
    {
        ChoiceElementResult.gameObject.SetActive(true);
        HideChoices(hideDice);
    }

    public void OffsetResult(float offset)
    {
        ChoiceElementResult.transform.SetLocalY(ChoiceElementResult.transform.localPosition.y + offset);
    }

    public void HideOnly()
    {
        ChoiceElementOnly.gameObject.SetActive(false);
    }

    /// <summary>
    /// With hideDice false, the percent parent stays active so the dice and the chosen side remain
    /// visible. The title, single element, "and" pair and left gauge image are always hidden.
    /// </summary>
    public void HideChoices(bool hideDice = true)
    {
        if(hideDice)
            ParentPercentConsequence.SetActive(false);
        ChoiceTitleElement.gameObject.SetActive(false);
        ChoiceElementOnly.gameObject.SetActive(false);
        ParentAndConsequence.SetActive(false);
        Hide(ImagePercentConsequence0);
    }

    /// <summary>
    /// Applies one colour to the text of all seven choice elements.
    /// </summary>
    public void SetElementsColor(Color color)
    {
        ChoiceTitleElement.SetTextColor(color);
        ChoiceElementOnly.SetTextColor(color);
        ChoiceElementAndLeft.SetTextColor(color);
        ChoiceElementAndRight.SetTextColor(color);
        ChoiceElementPercentLeft.SetTextColor(color);
        ChoiceElementPercentRight.SetTextColor(color);
        ChoiceElementResult.SetTextColor(color);
    }

    /// <summary>
    /// Gives the position of the class icon next to the title, which the tutorial highlight uses
    /// for its placement.
    /// </summary>
    public Transform GetClassSprite()
    {
        return ChoiceTitleElement.GetSpriteNextToText();
    }

    private void Hide(Graphic item)
    {
        item.gameObject.SetActive(false);
    }
}
