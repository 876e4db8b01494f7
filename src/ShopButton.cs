using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an item offered by an event: its picture, name and description.
/// </summary>
public class ShopButton : MonoBehaviour
{
	public Image ImageItem;
	public TextMeshProUGUI TextName;
	public TextMeshProUGUI TextDescription;

	public void Initialize(HeroItem item)
	{
		ItemDescription description = item.GetDescription();
		ImageItem.sprite = description.Sprite;
		TranslationBase.SetText(TextName, string.Format("ITEM_{0}_NAME", description.ID));
		TranslationBase.SetText(TextDescription, string.Format("ITEM_{0}_DESC", description.ID));
	}
}
