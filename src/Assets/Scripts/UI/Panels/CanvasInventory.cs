using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Panels
{
    /// <summary>
    /// The run's inventory: one row of item slots per class of the composition, each slot tagged
    /// with its class's group so that moving an item between rows moves it between groups.
    /// </summary>
    public class CanvasInventory : MonoBehaviour
    {
        public List<ClassInventoryUI> ClassInventories = new List<ClassInventoryUI>();
        public Canvas DragCanvas;

        /// <summary>
        /// Called whenever an item of the inventory is clicked.
        /// </summary>
        public System.Action<DragItem> ItemClicked;

        /// <summary>
        /// Rebuilds every row from the groups of the run: a row per class, its slots filled with
        /// that group's items in order, rows without a class hidden.
        /// </summary>
        public void Refresh()
        {
            HeroClass[] classes = PlayerGameplay.Instance.Composition.Classes;
            for (int i = 0; i < ClassInventories.Count; i++)
            {
                ClassInventoryUI row = ClassInventories[i];
                GroupInstance group = null;
                if (i < classes.Length)
                {
                    PlayerGameplay.Instance.GroupInstances.TryGetValue(classes[i], out group);
                }
                row.gameObject.SetActive(group != null);

                List<HeroItem> items = group != null ? group.GetItems() : new List<HeroItem>();
                for (int s = 0; s < row.Slots.Count; s++)
                {
                    DragSlot slot = row.Slots[s];
                    if (slot.Item != null)
                    {
                        slot.Item.RemoveDragAction();
                        Destroy(slot.Item.gameObject);
                        slot.RemoveItem(slot.Item);
                    }
                    slot.Tag = group;
                    if (s < items.Count)
                    {
                        CreateItem(items[s], slot);
                    }
                }
                if (group != null)
                {
                    row.HeroClass = group.HeroClass;
                }
            }
        }

        /// <summary>
        /// Makes the draggable view of an item in a slot.
        /// </summary>
        public DragItem CreateItem(HeroItem item, DragSlot slot)
        {
            DragItem dragItem = ResourcesManager.Instance.Instantiate<DragItem>(ResourcesCollection.UI, ResourcesUI.DraggableItem);
            dragItem.Tag = item;
            dragItem.IsRelic = item.IsRelic;
            dragItem.Canvas = DragCanvas;
            dragItem.ItemClicked = OnItemClicked;
            dragItem.SetDragAction(OnItemMoved);
            UnityEngine.UI.Image image = dragItem.GetComponent<UnityEngine.UI.Image>();
            if (image != null)
            {
                image.sprite = MainGameplay.Instance.ItemsUnknown ? MainGameplay.Instance.Datas.ItemUnknownSprite : item.GetDescription().Sprite;
            }
            slot.SetItem(dragItem);
            return dragItem;
        }

        /// <summary>
        /// Swaps an item held by a group for another (the fountain's upgrade).
        /// </summary>
        public void ReplaceItem(HeroItem item, HeroItem newItem)
        {
            foreach (GroupInstance group in PlayerGameplay.Instance.GroupInstances.Values)
            {
                if (group.GetItems().Contains(item))
                {
                    group.RemoveItem(item);
                    group.AddItem(newItem);
                    break;
                }
            }
            Refresh();
        }

        /// <summary>
        /// An item left one slot for another: it leaves the group of the first and joins the group
        /// of the second (slots out of the rows have no group).
        /// </summary>
        public void OnItemMoved(DragItem dragItem, DragSlot from, DragSlot to)
        {
            HeroItem item = dragItem.Tag as HeroItem;
            GroupInstance fromGroup = from != null ? from.Tag as GroupInstance : null;
            GroupInstance toGroup = to != null ? to.Tag as GroupInstance : null;
            if (item == null || fromGroup == toGroup)
            {
                return;
            }
            if (fromGroup != null)
            {
                fromGroup.RemoveItem(item);
            }
            if (toGroup != null)
            {
                toGroup.AddItem(item);
            }
        }

        private void OnItemClicked(DragItem dragItem)
        {
            if (ItemClicked != null)
            {
                ItemClicked(dragItem);
            }
        }
    }
}
