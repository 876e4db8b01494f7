/*
 * Renders one armory item, either as a grid cell or, in ItemsInventory, as the opened description
 * panel, and forwards clicks on obtained items to ShowDescription.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemInventoryContent : MonoBehaviour
{
    public Image Image;
    public TMPro.TextMeshProUGUI TextName;
    public TMPro.TextMeshProUGUI TextDesc;
    public TMPro.TextMeshProUGUI TextCount;
    public GameObject RelicVisual;

    public Action<ItemDescription, int> ShowDescription;

    private bool m_available;
    private ItemDescription m_itemData;
    private int m_getCount;

    public void Initialize(ItemDescription data, int getCount)
    {
        Image.sprite = data.Sprite;
        RelicVisual.SetActive(false);
        // Obtained items get name, description and count text plus the relic mark; items never
        // obtained are shown as a black silhouette.
        if (getCount > 0)
        {
            // Each text field is checked for null, so a prefab may leave any of them unset.
            if (TextName != null)
            {
                TranslationBase.SetText(TextName, string.Format("ITEM_{0}_NAME", data.ID));
            }
            if (TextDesc != null)
            {
                TranslationBase.SetText(TextDesc, string.Format("ITEM_{0}_DESC", data.ID));
            }
            if (TextCount != null)
            {
                TranslationBase.SetText(TextCount, "ARMORY_OBTAINED", string.Empty, getCount);
            }
            if (data.IsRelic)
            {
                RelicVisual.SetActive(true);
            }
            m_available = true;
        }
        else
        {
            Image.color = Color.black;
            m_available = false;
        }
        // Data and count are kept even for locked items; the m_available flag keeps clicks from
        // showing them.
        m_itemData = data;
        m_getCount = getCount;
    }

    public void OnClickShowDescription()
    {
        // Locked items ignore the click, and nothing happens while no handler is assigned.
        if (!m_available)
            return;

        if (ShowDescription != null)
        {
            ShowDescription(m_itemData, m_getCount);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
