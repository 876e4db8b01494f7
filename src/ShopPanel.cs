/*
 * Buys a random leader for 100 gems. The info panel starts hidden. A purchase removes the gems,
 * updates the main menu's gem text, adds a generated leader to the unlocked list and saves.
 */
using UnityEngine;
using TMPro;

public class ShopPanel : MonoBehaviour
{

	public LeaderInformationsUI LeaderInfo;

	private void Awake()
	{
		Initialize();
	}

	internal void Initialize()
	{
		LeaderInfo.gameObject.SetActive(false);
	}


	public void OnClickBuy()
	{
		if (PlayerGameplay.Instance.Gems < 100)
			return;

		PlayerGameplay.Instance.RemoveGems(100);
		MainMenuScene.Instance.TextGem.text = PlayerGameplay.Instance.Gems.ToString();

		LeaderInfo.gameObject.SetActive(true);

		LeadersGenerator leaderGenerator = new LeadersGenerator();
		LeaderData data = null;
		data = LeaderInformations.Instance.GetRandomLeader();

		LeaderInstance leader = leaderGenerator.GenerateLeader(data);
		PlayerGameplay.Instance.LeadersUnlocked.Add(leader);

		SaveManager.Instance.SaveGlobal();

	}

}
