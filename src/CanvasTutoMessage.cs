/*
 * Tutorial dialog box with a guard portrait that types its message out one visible character at a
 * time. ShowMessage resets the state and starts ShowText. OnClick either finishes the text at once
 * or, if the text was already complete, sets Clicked, which callers poll along with TextDisplayed.
 * Hide stops the typing, fades the box out and destroys it.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasTutoMessage : MonoBehaviour
{
	public Image GuardImage;

	public TextMeshProUGUI Text;

	public Transform ParentHand;

	public Sprite[] GuardExpressions;

	public CanvasGroup CanvasGroup;

	public GameObject LittleArrow;

	private string m_textToDisplay;

	private float m_textSpeed = 0.025f;

	private Coroutine m_coroutine;

	private int m_currentIndex;

	private bool m_clickToDestroy;

	private bool m_clicked;

	private GameObject m_handTuto;

	public bool ClickToDestroy
	{
		get
		{
			return m_clickToDestroy;
		}
	}

	public bool Clicked
	{
		get
		{
			return m_clicked;
		}
	}

	public void ShowMessage(string text, bool clickToDestroy)
	{
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Tuto_DialogBox_apparition_01");
		m_clickToDestroy = clickToDestroy;
		LittleArrow.SetActive(m_clickToDestroy);
		m_textToDisplay = text;
		// m_currentIndex counts the characters shown so far, starting at 1, and is used as a
		// Substring length.
		m_currentIndex = 1;
		m_clicked = false;
		Text.text = string.Empty;
		ShowGuard();
		m_coroutine = StartCoroutine(ShowText());
	}

	private IEnumerator ShowText()
	{
		// When the translation needs conversion, the whole text is set in one step with no typing.
		if (TranslationBase.Instance.NeedConvertion())
		{
			TranslationBase.SetTextAlreadyTranslated(Text, m_textToDisplay);
			m_currentIndex = m_textToDisplay.Length;
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			// maskState counts the angle brackets of a tag. Characters seen while it is 1 add no
			// delay, so a tag appears in one step, and the closing bracket takes it to 2, which
			// resets it to 0. The unshown rest of the text is padded with spaces up to its full
			// length.
			int maskState = 0;
			while (m_currentIndex <= m_textToDisplay.Length)
			{
				if (!IsMarkup(ref maskState, m_textToDisplay[m_currentIndex - 1]) && maskState == 0)
				{
					Text.text = m_textToDisplay.Substring(0, m_currentIndex) + new string(' ', m_textToDisplay.Length - m_currentIndex);
					yield return new WaitForSeconds(m_textSpeed);
				}
				m_currentIndex++;
				if (maskState > 1)
				{
					maskState = 0;
				}
			}
		}
		m_clicked = false;
	}

	private bool IsMarkup(ref int state, char currentChar)
	{
		if (currentChar == '<' || currentChar == '>')
		{
			state++;
			return true;
		}
		return false;
	}

	public void SetExpression(GuardExpression state)
	{
		GuardImage.sprite = GuardExpressions[(int)state];
	}

	internal void ShowGuard()
	{
		GuardImage.gameObject.SetActive(true);
	}

	internal void HideGuard()
	{
		GuardImage.gameObject.SetActive(false);
	}

	internal void Hide()
	{
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		StartCoroutine(FadeAndDestroy());
	}

	private IEnumerator FadeAndDestroy()
	{
		LeanTween.alphaCanvas(CanvasGroup, 0f, 0.25f);
		yield return new WaitForSeconds(0.25f);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnClick()
	{
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		// A click while typing only completes the text. Only a click after the text is complete
		// counts as Clicked.
		if (m_currentIndex >= m_textToDisplay.Length)
		{
			m_clicked = true;
		}
		m_currentIndex = m_textToDisplay.Length;
		Text.text = m_textToDisplay;
	}

	public bool TextDisplayed()
	{
		return m_currentIndex >= m_textToDisplay.Length;
	}
}
