/*
 * Button cell for one adventure in a selector list. Initialize resets colours and visibility,
 * fills up to three class portraits from the composition, sets the name and marks the cell
 * available. It also lights one star per completed achievement and shows the run-effect badge when
 * effects exist. Disable greys the cell and blocks the button, SetSpecialAdventureSprites replaces
 * every portrait and shows the boss badge, and Click hands this cell and its info to the callback
 * given to Initialize.
 */
using System;
using static com.pelnerix.dts.GlobalSave;
using static com.pelnerix.dts.GlobalSave.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AdventureSelectorUI : MonoBehaviour
{
	public Image Background;

	public Image Class1;

	public Image Class2;

	public Image Class3;

	public TextMeshProUGUI TextName;

	public GameObject ParentUnlocked;

	public GameObject ParentLocked;

	public GameObject RunEffectVisual;

	public TextMeshProUGUI TextPrice;

	public Image[] StarSprites;

	public Image[] BackgroundStarSprites;

	public GameObject BossIndicator;

	[HideInInspector]
	public bool Available;

	protected AdventureInformation m_aventureInfos;

	private Action<AdventureSelectorUI, AdventureInformation> m_actionClick;

	/// <summary>
	/// Undoes what Disable changed: the colours go back to white, the button becomes interactable
	/// again, and SetAvailable lightens the badges. Initialize always leaves the cell available, so
	/// Disable has to come after it.
	/// </summary>
	public virtual void Initialize(Action<AdventureSelectorUI, AdventureInformation> onclick, AdventureInformation infos)
	{
		Available = false;
		m_actionClick = onclick;
		m_aventureInfos = infos;
		Class1.color = Color.white;
		Class2.color = Color.white;
		Class3.color = Color.white;
		BossIndicator.SetActive(false);
		GetComponent<Button>().interactable = true;
		foreach (Image backgroundStar in BackgroundStarSprites)
		{
			backgroundStar.color = Color.white;
		}
		foreach (Image star in StarSprites)
		{
			star.gameObject.SetActive(false);
		}
		// Classes[0] is read without a length check, so a composition needs at least one class.
		// The second and third portraits are hidden when their class is absent.
		Class1.sprite = HeroInformations.Instance.GetDefaultSprite(infos.Composition.Classes[0]);
		if (infos.Composition.Classes.Length > 1)
		{
			Class2.sprite = HeroInformations.Instance.GetDefaultSprite(infos.Composition.Classes[1]);
			Class2.enabled = true;
		}
		else
		{
			Class2.enabled = false;
		}
		if (infos.Composition.Classes.Length > 2)
		{
			Class3.sprite = HeroInformations.Instance.GetDefaultSprite(infos.Composition.Classes[2]);
			Class3.enabled = true;
		}
		else
		{
			Class3.enabled = false;
		}
		// Name keys are zero-based while LevelIndex is one-based, so level 1 reads ADV_0_NAME.
		TranslationBase.SetText(TextName, "ADV_" + (infos.LevelIndex - 1) + "_NAME");
		SetAvailable();
		AdventureState adventureState = AchievementsManager.Instance.GetAdventureState(infos.LevelIndex);
		if (adventureState != null)
		{
			int stars = 0;
			foreach (AchievementState achievement in adventureState.Achievements)
			{
				// Completion states 2 and 3 both earn a star. For example, three achievements in
				// those states show StarSprites[0] to [2], so StarSprites needs at least as many
				// entries as stars counted.
				if (achievement.CompletionState == 3 || achievement.CompletionState == 2)
				{
					stars++;
				}
			}
			for (int j = 0; j < stars; j++)
			{
				StarSprites[j].gameObject.SetActive(true);
			}
		}
		if (infos.RunEffects.Count != 0)
		{
			RunEffectVisual.SetActive(true);
		}
		else
		{
			RunEffectVisual.SetActive(false);
		}
	}

	public void Disable()
	{
		GetComponent<Button>().interactable = false;
		Class1.color = Color.gray;
		Class2.color = Color.gray;
		Class3.color = Color.gray;
		Image[] backgroundStarSprites = BackgroundStarSprites;
		foreach (Image image in backgroundStarSprites)
		{
			image.color = Color.gray;
		}
		GraphicsTool.DarkenUI(BossIndicator);
		GraphicsTool.DarkenUI(RunEffectVisual);
	}

	public void SetSpecialAdventureSprites(Sprite classRandom)
	{
		Class1.sprite = classRandom;
		Class2.sprite = classRandom;
		Class3.sprite = classRandom;
		BossIndicator.SetActive(true);
	}

	public void SetAvailable()
	{
		ParentLocked.SetActive(false);
		ParentUnlocked.SetActive(true);
		Available = true;
		GraphicsTool.LightenUI(BossIndicator);
		GraphicsTool.LightenUI(RunEffectVisual);
	}

	/// <summary>
	/// Needs Initialize to have stored a non-null callback.
	/// </summary>
	public virtual void Click()
	{
		m_actionClick(this, m_aventureInfos);
	}
}
