/*
 * Persistent singleton that keeps a stack of back actions. Screens push an action when they open,
 * and Escape or OnBack runs and removes the most recent one. Any later instance destroys itself in
 * Awake. The list is created lazily, so it can be null until first used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackbtnManager : MonoBehaviour
{
	public static BackbtnManager Instance;

	private List<Action> m_backPile;

	public bool IsBackEmpty
	{
		get
		{
			if (m_backPile == null)
			{
				m_backPile = new List<Action>();
			}
			return m_backPile.Count == 0;
		}
	}

	public void Awake()
	{
		if (Instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		Instance = this;
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBack();
		}
	}

	public void OnBack()
	{
		OnBackRequest();
	}

	public void OnBackRequest()
	{
		if (m_backPile != null && m_backPile.Count > 0)
		{
			// The action runs before it is removed. If it pushes or removes actions itself,
			// RemoveAt removes whatever is last at that moment.
			m_backPile[m_backPile.Count - 1]();
			m_backPile.RemoveAt(m_backPile.Count - 1);
		}
	}

	public void RegisterBackAction(Action backAction)
	{
		if (m_backPile == null)
		{
			m_backPile = new List<Action>();
		}
		m_backPile.Add(backAction);
	}

	public void DePopBackAction()
	{
		if (m_backPile != null && m_backPile.Count > 0)
		{
			m_backPile.RemoveAt(m_backPile.Count - 1);
		}
	}

	/// <summary>
	/// Removes the first matching delegate anywhere in the stack, not only the top one.
	/// </summary>
	public void DePopSpecificAction(Action backAction)
	{
		if (m_backPile != null && m_backPile.Count > 0 && m_backPile.Contains(backAction))
		{
			m_backPile.Remove(backAction);
		}
	}
}
