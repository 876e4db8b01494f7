/*
 * Keeps two shared UI flags, interactable (default true) and animation-playing, on one lazily
 * created instance reached through Instance.
 */
using UnityEngine;

public class UIManager
{
	static UIManager s_instance;

	public static UIManager Instance
	{
		get
		{
			// Setting Instance to null makes the next read build a fresh instance with default
			// flags.
			if (s_instance == null) {
				s_instance = new UIManager ();
			}

			return s_instance;
		}

		set
		{
			s_instance = value;
		}
	}

	bool m_uiInteractableState = true;

	public bool IsInteractable
	{
		get
		{
			return m_uiInteractableState;
		}
	}

	internal void SetInteractable( bool state )
	{
		m_uiInteractableState = state;
	}

	bool m_isPlayingAnimation = false;
	public void PlayAnimation()
	{
		m_isPlayingAnimation = true;
	}

	public void StopPlayAnimation()
	{
		m_isPlayingAnimation = false;
	}

	public bool IsPlayingAnimation()
	{
		return m_isPlayingAnimation;
	}
}
