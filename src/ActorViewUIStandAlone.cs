using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame animations of a UI image, played on request (a shine on a shop pack, a victory banner),
/// after which the image goes back to the sprite it had.
/// </summary>
public class ActorViewUIStandAlone : MonoBehaviour
{
	[Serializable]
	public struct UIAction
	{
		public string Name;
		public Sprite[] Sprites;
	}

	public Image Image;
	public UIAction[] Actions;
	public float FrameRate = 12f;

	private Coroutine m_actionRoutine;
	private Sprite m_baseSprite;

	public void PlayAction(string actionName, bool reversed = false)
	{
		foreach (UIAction action in Actions ?? new UIAction[0])
		{
			if (action.Name == actionName)
			{
				if (m_actionRoutine != null)
				{
					StopCoroutine(m_actionRoutine);
					Image.sprite = m_baseSprite;
				}
				m_actionRoutine = StartCoroutine(ActionRoutine(action.Sprites, reversed));
				return;
			}
		}
	}

	private IEnumerator ActionRoutine(Sprite[] sprites, bool reversed)
	{
		m_baseSprite = Image.sprite;
		float frameDuration = 1f / FrameRate;
		for (int i = 0; i < sprites.Length; i++)
		{
			Image.sprite = sprites[reversed ? sprites.Length - 1 - i : i];
			yield return new WaitForSeconds(frameDuration);
		}
		Image.sprite = m_baseSprite;
		m_actionRoutine = null;
	}
}
