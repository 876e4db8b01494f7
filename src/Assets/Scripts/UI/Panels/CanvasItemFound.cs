using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Panels
{
    /// <summary>
    /// The window of an item won: the item waits in its own slot above the inventory rows; the
    /// player drags it, or selects it and clicks a slot, onto a class, or into the trash. Closing
    /// with the item still waiting gives it to the first class with a free slot.
    /// </summary>
    public class CanvasItemFound : MonoBehaviour
    {
        public DragSlot FoundSlot;
        public GameObject SelectedSprite;
        public TextMeshProUGUI TextItemName;
        public TextMeshProUGUI TextItemDescription;

        private DragItem m_selected;
        private DragItem m_foundItem;

        public bool IsVisible
        {
            get { return gameObject.activeSelf; }
        }

        public void Show(HeroItem item)
        {
            gameObject.SetActive(true);
            MainGameplayUI.Instance.SetIsMenu(true);
            PlayerGameplay.Instance.IncreaseCollectionItemGetCount(item.GetDescription());

            CanvasInventory inventory = MainGameplayUI.Instance.CanvasInventory;
            inventory.ItemClicked = ItemClicked;
            inventory.Refresh();
            FoundSlot.Tag = null;
            m_foundItem = inventory.CreateItem(item, FoundSlot);
            ItemClicked(m_foundItem);
        }

        /// <summary>
        /// Selects an item and shows its name and effect.
        /// </summary>
        public void ItemClicked(DragItem dragItem)
        {
            m_selected = dragItem;
            SelectedSprite.SetActive(dragItem != null);
            HeroItem item = dragItem != null ? dragItem.Tag as HeroItem : null;
            if (item == null)
            {
                return;
            }
            SelectedSprite.transform.position = dragItem.transform.position;
            TranslationBase.SetTextAlreadyTranslated(TextItemName, item.Name);
            TranslationBase.SetText(TextItemDescription, string.Format("ITEM_{0}_DESC", item.ID));
        }

        /// <summary>
        /// A click on a slot moves the selected item there, as a drop would.
        /// </summary>
        public void MoveItem(DragSlot slot)
        {
            if (m_selected == null || slot == m_selected.CurrentSlot)
            {
                return;
            }
            DragItem moved = m_selected;
            DragSlot from = moved.CurrentSlot;
            slot.ActionOnDrop(moved);
            if (moved != null && moved.CurrentSlot != from)
            {
                MainGameplayUI.Instance.CanvasInventory.OnItemMoved(moved, from, moved.CurrentSlot);
            }
        }

        public void OnClickClose()
        {
            if (m_foundItem != null && m_foundItem.CurrentSlot == FoundSlot)
            {
                DragSlot freeSlot = GetFreeSlot(m_foundItem);
                if (freeSlot != null)
                {
                    m_selected = m_foundItem;
                    MoveItem(freeSlot);
                }
            }
            if (FoundSlot.Item != null)
            {
                Destroy(FoundSlot.Item.gameObject);
                FoundSlot.RemoveItem(FoundSlot.Item);
            }
            m_foundItem = null;
            m_selected = null;
            gameObject.SetActive(false);
            MainGameplayUI.Instance.SetIsMenu(false);
        }

        /// <summary>
        /// The first empty slot of a shown row; a relic only goes where no relic is held yet.
        /// </summary>
        private DragSlot GetFreeSlot(DragItem item)
        {
            if (item.IsRelic && FoundSlot.HasRelic(item))
            {
                return null;
            }
            foreach (ClassInventoryUI row in MainGameplayUI.Instance.CanvasInventory.ClassInventories)
            {
                if (!row.gameObject.activeSelf)
                {
                    continue;
                }
                foreach (DragSlot slot in row.Slots)
                {
                    if (!slot.HasItem() && !slot.TrashCan)
                    {
                        return slot;
                    }
                }
            }
            return null;
        }
    }
}
