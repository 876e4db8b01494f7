/*
 * Draggable UI element that moves between DragSlot instances. On begin drag it moves to the top of
 * the canvas and stops blocking raycasts, so the slot under the pointer gets OnDrop and sets
 * NewSlot and CurrentSlot. On end drag, an item whose NewSlot stayed false snaps back to its slot.
 * Otherwise it leaves the previous slot and reports the move through the callback given to
 * SetDragAction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IEventSystemHandler
{
	public Canvas Canvas;

	public bool NewSlot;

	public object Tag;

	public bool IsRelic;

	public Action<DragItem> ItemClicked;

	private DragSlot m_lastSlot;

	private RectTransform m_dragTransform;

	private CanvasGroup m_group;

	private Action<DragItem, DragSlot, DragSlot> m_dragSuccess;

	private DragSlot m_currentSlot;

	public DragSlot CurrentSlot
	{
		get
		{
			return m_currentSlot;
		}
		// Each assignment moves the old slot into m_lastSlot, so a drop that calls SetItem keeps
		// track of where the item came from.
		set
		{
			Debug.Log(base.name + " set current slot " + value);
			m_lastSlot = m_currentSlot;
			m_currentSlot = value;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (ItemClicked != null)
		{
			ItemClicked(this);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_lastSlot = CurrentSlot;
		m_dragTransform = base.transform as RectTransform;
		m_dragTransform.transform.SetParent(Canvas.transform, false);
		m_dragTransform.transform.SetAsLastSibling();
		if (m_group == null)
		{
			m_group = m_dragTransform.gameObject.AddComponent<CanvasGroup>();
		}
		// Raycasts must pass through the dragged item to reach the slots beneath it. The
		// CanvasGroup is added once and then reused.
		m_group.blocksRaycasts = false;
		// Cleared here so OnEndDrag can tell whether any slot accepted the drop.
		NewSlot = false;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_group.blocksRaycasts = true;
		// No slot accepted the item, so it returns to CurrentSlot and the selection highlight
		// moves with it.
		if (!NewSlot)
		{
			m_dragTransform.transform.SetParent(CurrentSlot.transform, false);
			base.transform.position = CurrentSlot.transform.position;
			MainGameplayUI.Instance.CanvasItemFound.SelectedSprite.transform.position = base.transform.position;
		}
		else
		{
			// If the previous slot already holds a swapped-in item, RemoveItem ignores this call.
			m_lastSlot.RemoveItem(this);
			m_dragSuccess(this, m_lastSlot, CurrentSlot);
		}
	}

	private void SetDraggedPosition(PointerEventData data)
	{
		RectTransform component = m_dragTransform.GetComponent<RectTransform>();
		Vector3 worldPoint;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_dragTransform, data.position, data.pressEventCamera, out worldPoint))
		{
			component.position = worldPoint;
			component.rotation = m_dragTransform.rotation;
		}
	}

	public void SwitchSucces()
	{
		// DragSlot calls this for an item moved out by a swap. SetDragAction must have run first.
		m_dragSuccess(this, m_lastSlot, CurrentSlot);
	}

	public void SetDragAction(Action<DragItem, DragSlot, DragSlot> dragAction)
	{
		m_dragSuccess = dragAction;
	}

	public void RemoveDragAction()
	{
		m_dragSuccess = null;
	}
}
