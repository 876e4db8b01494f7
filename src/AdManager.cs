using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos: the reward is given only when an ad was ready and watched to the end; otherwise
/// the caller's failure action runs.
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	public string RewardedPlacementId = "rewardedVideo";

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The reason names what the reward is for, in the log.
	/// </summary>
	public void ShowRewardedVideo(Action success, Action fail, string reason)
	{
		if (!Advertisement.IsReady(RewardedPlacementId))
		{
			Debug.Log("No rewarded video ready for " + reason);
			fail?.Invoke();
			return;
		}

		Advertisement.Show(RewardedPlacementId, new ShowOptions
		{
			resultCallback = result =>
			{
				Debug.Log("Rewarded video " + reason + ": " + result);
				if (result == ShowResult.Finished)
					success?.Invoke();
				else
					fail?.Invoke();
			}
		});
	}
}
