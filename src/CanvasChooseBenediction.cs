/*
 * Runs the fountain screen where the player picks one of three rewards: an item upgrade, a new
 * hero of a given class, or a blessing effect. Initialize stores the offers and fills the cards in
 * slots 0, 1 and 2. Each click handler records its slot in m_choiceIndex, applies the reward and
 * calls Close. CloseRoutine sets m_closing, which makes later clicks do nothing. It then fades out
 * every button except the chosen one, then fades the root and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CanvasChooseBenediction : MonoBehaviour
{
	public CanvasGroup CanvasRoot;
	public List<CanvasGroup> CanvasButtons;

	public BenedictionClassUI[] UpgradeCapacityUIs;

	public TextMeshProUGUI TextTitle;
	public TextMeshProUGUI TextDesc;

    public MessageState State;

	bool m_closing = false;

	int m_choiceIndex;
	HeroClass m_classToAdd;
	HeroItem m_itemToUpgrade;
	HeroItem m_upgradedItem;
	EventSpecialEffect m_specialEffect;

	public void Close()
	{
		if (State == MessageState.Waiting)
			State = MessageState.Closed;

		StartCoroutine(CloseRoutine());
	}

    IEnumerator CloseRoutine()
    {
		m_closing = true;

		for (int i = 0; i < CanvasButtons.Count; i++)
		{
			if (i == m_choiceIndex)
				continue;

            LeanTween.alphaCanvas(CanvasButtons[i], 0f, 0.2f);
		}

		// The 0.4 s wait lets the 0.2 s fades of the other buttons finish and leaves the chosen
		// one alone on screen briefly before the whole canvas fades.
		yield return new WaitForSeconds(0.4f);

        LeanTween.alphaCanvas(CanvasRoot, 0f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        Destroy(gameObject);
    }

    public enum MessageState
	{
		Waiting = 0,
		Closed,
	}

	internal void Initialize(HeroClass classToAdd, HeroItem itemToUpgrade)
	{
		m_classToAdd = classToAdd;
		m_itemToUpgrade = itemToUpgrade;
		m_specialEffect = MainGameplay.Instance.GetEventSpecialEffect();

		UpgradeCapacityUIs[0].Initialize(itemToUpgrade, GetUpgradedVersion(itemToUpgrade));
		UpgradeCapacityUIs[1].Initialize(classToAdd);
		UpgradeCapacityUIs[2].Initialize(m_specialEffect);

		TranslationBase.SetText(TextTitle, "FOUNTAIN_NAME");
		TranslationBase.SetText(TextDesc, "FOUNTAIN_DESC");
	}

	public void OnClickUpgradeItem()
	{
		if (m_itemToUpgrade == null || m_closing)
			return;

		m_choiceIndex = 0;

		AnalyticsTool.ChooseFountain("ItemUpgrade");

		MainGameplayUI.Instance.CanvasInventory.ReplaceItem(m_itemToUpgrade, m_upgradedItem);
        PlayerGameplay.Instance.IncreaseCollectionItemGetCount(m_upgradedItem.GetDescription());
        Close();
	}

	/// <summary>
	/// Checks the next three IDs and keeps the last one whose item type matches. For base ID 10,
	/// with 11 and 12 of the same type and 13 of another, the result is 12. The result is also
	/// stored in m_upgradedItem, which OnClickUpgradeItem uses later.
	/// </summary>
	HeroItem GetUpgradedVersion(HeroItem baseItem)
	{
		if (baseItem == null)
			return null;

		HeroItem upgradedItem = null;

		m_upgradedItem = null;

		for (int i = 1; i < 4; i++)
		{
			upgradedItem = ItemsManager.Instance.GetItem(baseItem.ID + i);

			if (upgradedItem != null && baseItem.GetDescription().Type == upgradedItem.GetDescription().Type)
				m_upgradedItem = upgradedItem;
		}

		return m_upgradedItem;
	}

	public void OnClickRecruitHero()
	{
		if (m_closing)
			return;

		m_choiceIndex = 1;

		AnalyticsTool.ChooseFountain("RecruitHero");

		HeroInformation hero = HeroCreator.Instance.CreateUnit(m_classToAdd);

		MainGameplay.Instance.AddHero(hero);
		Close();
	}

	public void OnClickBlessing()
	{
		if (m_closing)
			return;

		m_choiceIndex = 2;

		AnalyticsTool.ChooseFountain("BlessingChoice");

		if (m_specialEffect != null)
		{
			if (m_specialEffect.IsBenediction())
			{
				AnalyticsTool.ChooseFountain("LengthenBlessing");
				// Five more fights are added, and the new count is copied to PlayerGameplay so
				// both hold the same value.
				m_specialEffect.RemainingFight += 5;
				PlayerGameplay.Instance.CurrentBenedictionTurnRemaining = m_specialEffect.RemainingFight;
			}
			else
			{
				AnalyticsTool.ChooseFountain("RemoveCurse");
				MainGameplay.Instance.RemoveSpecialEffect();
			}
		}
		else
		{
			AnalyticsTool.ChooseFountain("GetBlessing");
			EventSpecialEffect benediction = EventSpecialEffectFactory.GetRandomBenediction();
			MainGameplay.Instance.StartSpecialEffect(benediction, 5);
			// The banner coroutine is started on MainGameplayUI because Close destroys this
			// object, and destroying it would stop any coroutine it owns.
			MainGameplayUI.Instance.StartCoroutine(MainGameplayUI.Instance.BenedictionUI.Show(benediction.RemainingFight, (int)benediction.Type));
		}

		Close();
	}
}
