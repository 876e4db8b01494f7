using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievements panel of an adventure victory: each achievement validated during the run is closed
/// (a crown, outside daily challenges) and pays its gem reward; the cards then flash or fade out
/// before the gems panel.
/// </summary>
public class GameEndAchievements : MonoBehaviour
{
	public List<AchievementDescriptionUI> AchievementsUI = new List<AchievementDescriptionUI>();
	public float DelayBetweenCrowns = 0.4f;
	public float HideTime = 0.3f;

	public void Initialize(out int gemsWon)
	{
		gemsWon = 0;
		AdventureInformation adventure = AdventureManager.Instance.CurrentAdventure;
		for (int i = 0; i < AchievementsUI.Count && i < adventure.Achievements.Count; i++)
		{
			AchievementsUI[i].gameObject.SetActive(true);
			AchievementsUI[i].Initialize(adventure.Achievements[i], i);
			if (AchievementsManager.Instance.GetAchievementCompletion(i) != AchievementCompletion.JustDone)
				continue;
			gemsWon += adventure.Achievements[i].Reward;
			AchievementsManager.Instance.CloseAchievement(i);
		}
		for (int i = adventure.Achievements.Count; i < AchievementsUI.Count; i++)
			AchievementsUI[i].gameObject.SetActive(false);

		if (gemsWon > 0)
			PlayerGameplay.Instance.AddGems(gemsWon);
		SaveManager.Instance.SaveGlobal();
		StartCoroutine(AnimCrowns());
	}

	private IEnumerator AnimCrowns()
	{
		foreach (AchievementDescriptionUI achievementUI in AchievementsUI)
		{
			if (!achievementUI.JustComplete)
				continue;
			yield return new WaitForSeconds(DelayBetweenCrowns);
			achievementUI.StartAnimCrown();
		}
	}

	/// <summary>
	/// Completed cards flash white and shrink away, the others fade; onGemsShown runs once they are
	/// gone.
	/// </summary>
	public IEnumerator AchievementHideAnim(Action onGemsShown)
	{
		bool anyCompleted = false;
		foreach (AchievementDescriptionUI achievementUI in AchievementsUI)
		{
			if (!achievementUI.gameObject.activeInHierarchy)
				continue;
			if (achievementUI.JustComplete)
			{
				anyCompleted = true;
				achievementUI.StartAnimWhite();
			}
			else
			{
				achievementUI.FadeOut(HideTime);
			}
		}
		// ShakeToWhite lasts 0.55 s.
		yield return new WaitForSeconds(anyCompleted ? 0.55f : HideTime);
		if (onGemsShown != null)
			onGemsShown();
	}
}
