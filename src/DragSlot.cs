/*
 * Inventory slot that holds at most one DragItem and picks its background by whether it is the
 * main slot and whether it holds a relic. Drops arrive through the event system or the DragItem
 * overload and go to ActionOnDrop. That method swaps, moves or refuses items, asks for
 * confirmation on the trash slot, and reports the dropped item as clicked to the item-found
 * canvas. SetItem and RemoveItem keep m_dragItem and the item's CurrentSlot in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragSlot : MonoBehaviour, IDropHandler, IPointerClickHandler, IEventSystemHandler
{
	public bool TrashCan;

	public bool Main;

	public object Tag;

	private DragItem m_dragItem;

	private Image m_image;

	public DragItem Item
	{
		get
		{
			return m_dragItem;
		}
	}

	public bool HasItem()
	{
		return m_dragItem != null;
	}

	public void Awake()
	{
		m_image = GetComponent<Image>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		MainGameplayUI.Instance.CanvasItemFound.MoveItem(this);
	}

	public void OnDrop(DragItem item)
	{
		ActionOnDrop(item);
	}

	public void OnDrop(PointerEventData data)
	{
		if (data.pointerDrag != null && data.pointerDrag.GetComponent<DragItem>() != null)
		{
			ActionOnDrop(data.pointerDrag.GetComponent<DragItem>());
		}
	}

	public void ActionOnDrop(DragItem newItem)
	{
		if (newItem == null)
		{
			return;
		}
		Debug.Log("on drop " + ((!newItem.IsRelic) ? "item" : "relic"));
		bool handled = false;
		// A relic dropped on any slot other than the trash, while another relic sits in a class
		// inventory, trades places with that relic whatever slot was targeted. Both items are
		// flagged NewSlot so their drags end as moves.
		if (newItem.IsRelic)
		{
			if (!TrashCan)
			{
				DragSlot dragSlot = null;
				if (HasRelic(newItem, ref dragSlot))
				{
					dragSlot.Item.NewSlot = true;
					DragItem item = dragSlot.Item;
					newItem.CurrentSlot.SetItem(dragSlot.Item);
					item.SwitchSucces();
					dragSlot.SetItem(newItem);
					newItem.NewSlot = true;
					handled = true;
				}
			}
		}
		else if (Main && m_dragItem != null && m_dragItem.IsRelic && HasRelic(newItem))
		{
			handled = true;
		}
		// Otherwise an occupied slot swaps: its item goes to the dropped item's old slot and is
		// reported as moved, then this slot takes the dropped item. The RemoveItem call on the old
		// slot then does nothing, because that slot already holds the swapped item. Dropping an
		// item on its own slot skips all of this.
		if (!handled && newItem != m_dragItem)
		{
			if (m_dragItem != null)
			{
				newItem.CurrentSlot.SetItem(m_dragItem);
				m_dragItem.SwitchSucces();
				m_dragItem.NewSlot = true;
			}
			newItem.CurrentSlot.RemoveItem(newItem);
			SetItem(newItem);
			newItem.NewSlot = true;
			m_dragItem = newItem;
		}
		// The trash slot takes the item first and destroys it only if the confirmation calls
		// DestroyItem.
		if (TrashCan)
		{
			MainGameplayUI.Instance.ShowConfirmationPanel("CONFIRMATION_POPUP_DESTROY_ITEM", DestroyItem);
		}
		MainGameplayUI.Instance.CanvasItemFound.ItemClicked(newItem);
	}

	/// <summary>
	/// Returns the first slot in any class inventory that holds a relic other than newItem. The
	/// overload below answers the same question without giving back the slot.
	/// </summary>
	public bool HasRelic(DragItem newItem, ref DragSlot dragSlot)
	{
		List<ClassInventoryUI> classInventories = MainGameplayUI.Instance.CanvasInventory.ClassInventories;
		foreach (ClassInventoryUI item in classInventories)
		{
			foreach (DragSlot slot in item.Slots)
			{
				if (slot.Item != null && slot.Item.IsRelic && slot.Item != newItem)
				{
					dragSlot = slot;
					return true;
				}
			}
		}
		return false;
	}

	public bool HasRelic(DragItem newItem)
	{
		List<ClassInventoryUI> classInventories = MainGameplayUI.Instance.CanvasInventory.ClassInventories;
		foreach (ClassInventoryUI item in classInventories)
		{
			foreach (DragSlot slot in item.Slots)
			{
				if (slot.Item != null && slot.Item.IsRelic && slot.Item != newItem)
				{
					return true;
				}
			}
		}
		return false;
	}

	public void DestroyItem()
	{
		if (m_dragItem != null)
		{
			UnityEngine.Object.Destroy(m_dragItem.gameObject);
		}
		RemoveItem(m_dragItem);
	}

	/// <summary>
	/// Parents and centres the item, sets its CurrentSlot and refreshes the background. It does not
	/// clear the item from its old slot.
	/// </summary>
	public void SetItem(DragItem item)
	{
		item.transform.SetParent(base.transform, false);
		item.transform.localPosition = new Vector3(0f, 0f, 0f);
		item.CurrentSlot = this;
		m_dragItem = item;
		SetBackgroundSprite();
	}

	/// <summary>
	/// Trash slots keep their sprite. Main slots use the Main variants, and the relic sprites are
	/// used only while the slot holds a relic, so empty slots show the normal ones.
	/// </summary>
	internal void SetBackgroundSprite()
	{
		if (m_image == null)
		{
			m_image = GetComponent<Image>();
		}
		if (TrashCan)
		{
			return;
		}
		if (m_dragItem != null)
		{
			if (Main)
			{
				if (m_dragItem.IsRelic)
				{
					m_image.sprite = MainGameplay.Instance.Datas.RelicItemSpriteMain;
				}
				else
				{
					m_image.sprite = MainGameplay.Instance.Datas.NormalItemSpriteMain;
				}
			}
			else if (m_dragItem.IsRelic)
			{
				m_image.sprite = MainGameplay.Instance.Datas.RelicItemSprite;
			}
			else
			{
				m_image.sprite = MainGameplay.Instance.Datas.NormalItemSprite;
			}
		}
		else if (Main)
		{
			m_image.sprite = MainGameplay.Instance.Datas.NormalItemSpriteMain;
		}
		else
		{
			m_image.sprite = MainGameplay.Instance.Datas.NormalItemSprite;
		}
	}

	/// <summary>
	/// Ignores calls for an item the slot no longer holds, which happens after swaps.
	/// </summary>
	internal void RemoveItem(DragItem dragItem)
	{
		if (dragItem != m_dragItem)
		{
			Debug.Log("Already changed");
			return;
		}
		Debug.Log("remove item " + m_dragItem);
		m_dragItem = null;
		SetBackgroundSprite();
	}
}
