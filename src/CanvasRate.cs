/*
 * Rating prompt that flashes each star image grey in turn every 0.1s while it is enabled. Yes
 * opens a store page, stores the key so HasVoted returns true, logs analytics and destroys the
 * prompt. No only logs and destroys it, so HasVoted stays false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasRate : MonoBehaviour
{
	private static readonly string PlayerPrefKey = "voted";

	public List<Image> ImageStars;

	private int m_currentIndex;

	private IEnumerator Start()
	{
		while (base.enabled)
		{
			LeanTween.color(ImageStars[m_currentIndex].gameObject.GetComponent<RectTransform>(), Color.grey, 0.1f).setLoopPingPong(1);
			yield return new WaitForSeconds(0.1f);
			m_currentIndex = (m_currentIndex + 1) % ImageStars.Count;
		}
	}

	public void OnClickYes()
	{
		Application.OpenURL("market://details?id=com.pelnerix.kingcrusher");
		PlayerPrefs.SetInt(PlayerPrefKey, 1);
		AnalyticsTool.RateYes();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnClickNo()
	{
		AnalyticsTool.RateNo();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public static bool HasVoted()
	{
		return PlayerPrefs.HasKey(PlayerPrefKey);
	}
}
