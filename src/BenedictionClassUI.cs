/*
 * Fills one choice card of the fountain screen in one of three modes: item upgrade, new hero
 * class, or blessing. Each Initialize overload sets the card title from a translation key, turns
 * on its own panel and hides the other two, so one prefab serves every mode. When the offered
 * choice does not exist, the card is darkened and its button blocked through Disable.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BenedictionClassUI : MonoBehaviour
{
    [Header("Common")]
    [Space(5)]
    public TextMeshProUGUI Title;
    public Button ButtonComponent;

    [Header("Item")]
    [Space(5)]
    public GameObject ItemPanel;
    public Image ItemBase;
    public Image ItemUpgrade;
    public Image ItemArrow;

    [Header("Class")]
    [Space(5)]
    public GameObject ClassPanel;
    public Image ImageClass;
    public Image ImagePlus;

    [Header("Blessing")]
    [Space(5)]
    public GameObject BlessingPanel;
    public TextMeshProUGUI TextBlessingDesc;

    internal void Initialize(HeroClass heroClass)
    {
        TranslationBase.SetText(Title, "FOUNTAIN_HERO");

        ClassPanel.SetActive(true);
        ItemPanel.SetActive(false);
        BlessingPanel.SetActive(false);

        // HeroClass.None means no hero can be offered, so the class icons are hidden and the card
        // is disabled instead of getting a sprite.
        if (heroClass == HeroClass.None)
        {
            ImageClass.gameObject.SetActive(false);
            ImagePlus.gameObject.SetActive(false);
            Disable();
            return;
        }

        ImageClass.sprite = HeroInformations.Instance.GetDefaultSprite(heroClass);
    }

    internal void Initialize(HeroItem item, HeroItem upgradedItem)
    {
        TranslationBase.SetText(Title, "FOUNTAIN_ITEM");

        ItemPanel.SetActive(true);
        ClassPanel.SetActive(false);
        BlessingPanel.SetActive(false);

        // Both the current item and its upgrade are needed to draw the before and after icons; if
        // either is missing, the card shows neither and cannot be clicked.
        if (item == null || upgradedItem == null)
        {
            ItemBase.gameObject.SetActive(false);
            ItemUpgrade.gameObject.SetActive(false);
            ItemArrow.gameObject.SetActive(false);
            Disable();
            return;
        }

        // While items are unknown, both slots get the same placeholder sprite, so neither item's
        // real sprite is shown.
        if (MainGameplay.Instance.ItemsUnknown)
        {
            ItemBase.sprite = MainGameplay.Instance.Datas.ItemUnknownSprite;
            ItemUpgrade.sprite = MainGameplay.Instance.Datas.ItemUnknownSprite;
        }
        else
        {
            ItemBase.sprite = item.GetDescription().Sprite;
            ItemUpgrade.sprite = upgradedItem.GetDescription().Sprite;
        }
    }

    internal void Initialize(EventSpecialEffect specialEffect)
    {
        TranslationBase.SetText(Title, "FOUNTAIN_BLESSING");

        BlessingPanel.SetActive(true);
        ClassPanel.SetActive(false);
        ItemPanel.SetActive(false);
        
        // The text matches the three outcomes of CanvasChooseBenediction.OnClickBlessing: an
        // active benediction is lengthened, any other active effect is removed, and with no effect
        // a new blessing is gained. This mode never disables the card.
        if (specialEffect != null)
        {
            if (specialEffect.IsBenediction())
            {
                TranslationBase.SetText(TextBlessingDesc, "FOUNTAIN_LONGER_BLESSING");
            }
            else
            {
                TranslationBase.SetText(TextBlessingDesc, "FOUNTAIN_REMOVE_CURSE");
            }
        }
        else
			TranslationBase.SetText(TextBlessingDesc, "FOUNTAIN_GAIN_BLESSING");
	}

    internal void Disable()
	{
		GraphicsTool.DarkenUITextBlack(gameObject);
		ButtonComponent.interactable = false;
	}
}
