using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The summon reveal: the gems spent, a flash in the colour of the best rarity summoned, then one
/// LeaderLootCanvas per leader, each waited for until the player closes it.
/// </summary>
public class SummonRoomCanvas : MonoBehaviour
{
	public GameObject PriceParent;
	public TextMeshProUGUI TextPrice;
	public ActorViewUIStandAlone SummonView;
	public Image Flash;
	public Color[] RarityColors;
	public float RevealTime = 1.5f;

	/// <summary>
	/// A price of 0 (a pack bought in the store) hides the gems spent.
	/// </summary>
	public void Initialize(GameObject leaderLootCanvasPrefab, int price, params LeaderSummon[] leaders)
	{
		StartCoroutine(SummonRoutine(leaderLootCanvasPrefab, price, leaders));
	}

	private IEnumerator SummonRoutine(GameObject leaderLootCanvasPrefab, int price, LeaderSummon[] leaders)
	{
		PriceParent.SetActive(price > 0);
		TranslationBase.SetTextAlreadyTranslated(TextPrice, "-" + price);

		LeaderRarity bestRarity = LeaderRarity.Rarity1;
		foreach (LeaderSummon summon in leaders)
		{
			LeaderRarity rarity = LeaderInformations.Instance.GetRarity(summon.Instance);
			if (rarity > bestRarity)
				bestRarity = rarity;
		}
		Flash.color = RarityColors[(int)bestRarity];
		SummonView.PlayAction("Summon", false);

		yield return new WaitForSeconds(RevealTime);

		foreach (LeaderSummon summon in leaders)
		{
			LeaderLootCanvas lootCanvas = Instantiate(leaderLootCanvasPrefab).GetComponent<LeaderLootCanvas>();
			lootCanvas.Initialize(summon.Instance, summon.IsDuplicate);
			while (lootCanvas != null)
				yield return null;
		}

		Destroy(gameObject);
	}
}
