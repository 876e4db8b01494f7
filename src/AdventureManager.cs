using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every adventure and the chapter data of the chooser; chapter (page) i is unlocked for
/// free at CrownsWanted[i] crowns, or bought for a price that PriceMax[i] caps. CurrentAdventure
/// is null during a classic run.
/// </summary>
public class AdventureManager : MonoBehaviour
{
	public static AdventureManager Instance;

	public List<AdventureInformation> Adventures = new List<AdventureInformation>();
	public List<int> CrownsWanted = new List<int>();
	public List<int> PriceMax = new List<int>();
	public List<string> ChapterBackground = new List<string>();

	[HideInInspector]
	public AdventureInformation CurrentAdventure;

	private List<AdventureInformation> m_adventuresAvailable;

	/// <summary>
	/// The adventures shown in the chooser: all but the daily challenge, in list order.
	/// </summary>
	public List<AdventureInformation> AdventuresAvailable
	{
		get
		{
			if (m_adventuresAvailable == null)
				m_adventuresAvailable = Adventures.FindAll(adventure => !adventure.DailyChallenge);
			return m_adventuresAvailable;
		}
	}

	public AdventureInformation DailyChallengeAdventure
	{
		get { return Adventures.Find(adventure => adventure.DailyChallenge); }
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Null when no adventure has this level index, as for a classic run saved with index 0.
	/// </summary>
	public AdventureInformation GetAdventure(int levelIndex)
	{
		return Adventures.Find(adventure => adventure.LevelIndex == levelIndex);
	}
}
