/*
 * Runs the shop screen: gem loot boxes that summon a random leader, real-money packs, and a timed
 * daily hero. Every leader obtained is handed to a summon room for display. Initialize hides
 * offers that are bought or unavailable, subscribes to gem changes (undone in OnDestroy) and
 * starts a repeating shine loop; Update then counts down the starter pack and daily hero timers
 * each frame. Every purchase path calls IsDuplicate first: a new leader is added to the player's
 * collection, while a duplicate is converted by DuplicateBehavior into XP for the owned leaders.
 * Closing and hiding go through BackbtnManager, which runs the back action registered by
 * ShowSummon or OpenSummonHelp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Pairs a generated leader with whether the player already owned it; ShowLeader passes these to
/// the summon room as an array.
/// </summary>
public class LeaderSummon
{
	public LeaderInstance Instance;
	public bool IsDuplicate;

	public LeaderSummon(LeaderInstance instance, bool duplicate)
	{
		IsDuplicate = duplicate;
		Instance = instance;
	}
}

public class ShopCanvas : MonoBehaviour
{
	[Header("SHOP")]
	[Space(5)]
	public int[] PriceLootBoxes;
	/// <summary>
	/// Per box, chances indexed by (int)LeaderRarity; BuyLootBoxLeader reads only the Rarity2 and
	/// Rarity3 entries.
	/// </summary>
	public RarityPack[] RaritiesPacks;

	public TextMeshProUGUI TextTimerStarterPack;

	public TextMeshProUGUI TextGems;

	public Button ButtonSummon;
	public Button ButtonBuyLeader;
	public Button[] ButtonOthers;
	public Button ButtonBack;

	public List<GemButton> GemsButtons;

	public GameObject MainCanvas;
	public GameObject SummonCanvas;
	public GameObject ParentNoAds;
	public GameObject ParentStarterPack;
	public GameObject ParentMercenaryPack;

	public HeroOfTheDayUI DailyHeroUI;

	public TextMeshProUGUI[] TextPriceLootBoxes;
	public TextMeshProUGUI StarterPackContentText;
	public TextMeshProUGUI MercenaryPackContentText;

	public PriceText StarterPackPriceText;
	public PriceText MercenaryPackPriceText;

	public ActorViewUIStandAlone StartPackView;

	public ActorViewUIStandAlone MercenaryPackView;

	public GameObject SummonHelp;
	public Transform SummonTitle;

	[Serializable]
	public struct RarityPack
	{
		public float[] Rarities;
	}

	[Header("Debug")]
	public bool DebugSummon;
	public HeroClass DebugClass;
	public LeaderRarity DebugRarity;

	private int m_leaderTypeToBuy;
	/// <summary>
	/// Format that pads timer parts to two digits, e.g. 5 becomes "05".
	/// </summary>
	private const string m_zeroPadding = "D2";
	/// <summary>
	/// Set only by a gem box purchase; ApplyClose re-initializes the leader select scene only when
	/// this is true.
	/// </summary>
	private bool m_hasBought;

	private TeamBuildingLeaderScene m_leaderSelectScene;

	public void Initialize()
	{
		if (PlayerGameplay.Instance.NoAds)
			ParentNoAds.SetActive(false);
		if (PlayerGameplay.Instance.StarterpackBought)
			ParentStarterPack.SetActive(false);
		// The mercenary pack stays hidden while the starter pack is still on offer, so the two are
		// never shown together.
		if (PlayerGameplay.Instance.MercenaryPackBought || IsStarterPackAvailable())
			ParentMercenaryPack.SetActive(false);

		PlayerGameplay.Instance.GemsModified += UpdateGems;
		for (int i = 0; i < GemsButtons.Count; i++)
		{
			GemsButtons[i].Initialize(i);
		}

		// TextPriceLootBoxes must be at least as long as PriceLootBoxes.
		for (int i = 0; i < PriceLootBoxes.Length; i++)
		{
			TranslationBase.SetTextAlreadyTranslated(TextPriceLootBoxes[i], PriceLootBoxes[i].ToString());
		}

		string hashStarterPackContent = string.Empty;

		hashStarterPackContent = "STARTER_PACK_CONTENT_ANDROID";

		TranslationBase.SetText(StarterPackContentText, hashStarterPackContent);

		string hashMercenaryPackContent = string.Empty;

		hashMercenaryPackContent = "MERCENARY_PACK_CONTENT_ANDROID";

		TranslationBase.SetText(MercenaryPackContentText, hashMercenaryPackContent);

		UpdateGems((int)PlayerGameplay.Instance.Gems);

		StartCoroutine(ButtonGemShine());

		// A new daily hero is drawn only once the stored one has expired.
		if (NeedToGenerateDailyHero())
		{
			GenerateNewHeroOfTheDay();
		}

		InitializeDailyHero();
	}

	private void InitializeDailyHero()
	{
		if (PlayerGameplay.Instance.IsDailyHeroBought())
		{
			DailyHeroUI.gameObject.SetActive(false);
		}
		else
		{
			DailyHeroUI.Initialize(PlayerGameplay.Instance.DailyHeroType);
		}
	}

	private void OnDestroy()
	{
		PlayerGameplay.Instance.GemsModified -= UpdateGems;
	}

	public void OpenSummonHelp()
	{
		SummonHelp.SetActive(true);

		// The registered action hides the help when back is pressed or OnBackSummonHelp runs.
		BackbtnManager.Instance.RegisterBackAction(() =>
		{
			SummonHelp.SetActive(false);
		});
	}

	public void OnBackSummonHelp()
	{
		BackbtnManager.Instance.OnBack();
	}

	public void UpdateGems(int value)
	{
		this.TextGems.text = value.ToString();
	}

	/// <summary>
	/// Checks the gems, records analytics, removes the gems, then draws a leader. While the player
	/// owns no leader and the tutorial step is below 5, the draw is fixed to the Rarity1 warrior;
	/// otherwise a random leader is picked from the classes unlocked by crowns, using this box's
	/// Rarity2 and Rarity3 chances.
	/// </summary>
	public void BuyLootBoxLeader(int boxIndex)
	{
		if (PlayerGameplay.Instance.Gems < PriceLootBoxes[boxIndex])
		{
			MainMenuScene.ShowConfirmationPanel("SHOP_POPUP_NOT_ENOUGH_GEM"
				);
			return;
		}

		m_hasBought = true;
		TriggerAnalytics(boxIndex);

		PlayerGameplay.Instance.RemoveGems(PriceLootBoxes[boxIndex]);

		LeadersGenerator generator = new LeadersGenerator();

		LeaderData ld = null;

		if (PlayerGameplay.Instance.LeadersUnlocked.Count == 0 && PlayerGameplay.Instance.TutorialStep < 5)
		{
			ld = LeaderInformations.Instance.GetLeaderFromClassRarity(HeroClass.Warrior, LeaderRarity.Rarity1);
		}
		else
		{
			//Vrai systeme de summon
			ld = LeaderInformations.Instance.GetAvailableClassRandomLeader(GetClassPoolAvailable(), RaritiesPacks[boxIndex].Rarities[(int)LeaderRarity.Rarity2], RaritiesPacks[boxIndex].Rarities[(int)LeaderRarity.Rarity3]);
		}

		// Holds the duplicate flag: true means the player already owns this leader type.
		bool canShowLeader = IsDuplicate(ld.LeaderType);

		LeaderInstance li = generator.GenerateLeader(ld);

		// A new leader is unlocked and saved here; a duplicate is turned into XP instead, and
		// DuplicateBehavior saves on its own.
		if (canShowLeader == false)
		{
			PlayerGameplay.Instance.UnlockLeader(li);
			SaveManager.Instance.SaveGlobal();
		}
		else
		{
			DuplicateBehavior(li);
		}

		ShowLeader(PriceLootBoxes[boxIndex], new LeaderSummon(li, canShowLeader));

		UpdateGems((int)PlayerGameplay.Instance.Gems);
	}

	/// <summary>
	/// Instantiates the summon room and gives it the loot canvas prefab, the price paid and every
	/// summoned leader.
	/// </summary>
	private static void ShowLeader(int price, params LeaderSummon[] leaders)
	{
		var leaderLootCanvas = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.SummonRoom)
				.GetComponent<SummonRoomCanvas>();
		leaderLootCanvas.Initialize(ResourcesManager.Instance.GetResource(ResourcesCollection.UI, ResourcesUI.LeaderLootCanvas), price, leaders);
	}

	private void TriggerAnalytics(int boxIndex)
	{
		AnalyticsTool.BuyLeader(boxIndex);
		AnalyticsTool.BuyLeaderMoreInfo(boxIndex, PlayerGameplay.Instance.TimePlayed,
			PlayerGameplay.Instance.Crowns, PlayerGameplay.Instance.LeadersUnlocked.Count);


	}

	/// <summary>
	/// Waits until the tutorial reaches step 2, checking every 2 s, then shines the visible pack
	/// views and each gem button 0.12 s apart. After 2 s it starts a fresh copy of itself, so the
	/// loop repeats until this object is destroyed.
	/// </summary>
	IEnumerator ButtonGemShine()
	{
		while (PlayerGameplay.Instance.TutorialStep < 2)
			yield return new WaitForSeconds(2f);

		if (StartPackView != null && StartPackView.gameObject.activeSelf == true)
		{
			StartPackView.PlayAction("Shine", false);

			yield return new WaitForSeconds(0.12f);
		}
		if (MercenaryPackView != null && MercenaryPackView.gameObject.activeSelf == true)
		{
			MercenaryPackView.PlayAction("Shine", false);

			yield return new WaitForSeconds(0.12f);
		}
		foreach (GemButton gemButton in GemsButtons)
		{
			gemButton.Shine();
			yield return new WaitForSeconds(0.12f);
		}
		yield return new WaitForSeconds(2f);
		StartCoroutine(ButtonGemShine());
	}

	public void Close()
	{
		BackbtnManager.Instance.OnBack();
	}

	/// <summary>
	/// Refreshes the main menu when one exists, re-initializes the leader select scene only after a
	/// gem purchase, then destroys the shop.
	/// </summary>
	public void ApplyClose()
	{
		if (MainMenuScene.Instance != null)
		{
			MainMenuScene.Instance.HeroDisplay.UpdateHeroes();
			MainMenuScene.Instance.MainCanvas.SetActive(true);
			MainMenuScene.Instance.RefreshPastille();
		}

		if (m_leaderSelectScene != null && m_hasBought)
			m_leaderSelectScene.Initialize();

		Destroy(gameObject);
	}

	/// <summary>
	/// With backAction true, back returns to the main shop page; with false, back closes the whole
	/// shop.
	/// </summary>
	public void ShowSummon(bool backAction = true)
	{
		SummonCanvas.SetActive(true);
		MainCanvas.SetActive(false);

		if (backAction)
			BackbtnManager.Instance.RegisterBackAction(ApplyHideSummon);
		else
			BackbtnManager.Instance.RegisterBackAction(ApplyClose);
	}

	public void ApplyHideSummon()
	{
		SummonCanvas.SetActive(false);
		MainCanvas.SetActive(true);
	}

	public void HideSummon()
	{
		BackbtnManager.Instance.OnBack();
	}

	public void ClickDailyReward()
	{
		DailyRewardManager.Instance.ClickDailyReward();
	}

	private void BuyFailed(Product arg1, PurchaseFailureReason arg2)
	{
		Debug.Log("Fail product " + arg1);
	}

	public void SetLeaderSelectScene(TeamBuildingLeaderScene leaderSelectScene)
	{
		m_leaderSelectScene = leaderSelectScene;
	}

	/// <summary>
	/// Linear scan of the owned leaders by LeaderType; returns false on an empty collection.
	/// </summary>
	public static bool IsDuplicate(int leaderType)
	{
		foreach (var item in PlayerGameplay.Instance.LeadersUnlocked)
		{
			if (item.LeaderType == leaderType)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Gives XP to all leaders gathered.
	/// </summary>
	public static void DuplicateBehavior(LeaderInstance leader)
	{
		// The rarity's gain is divided by the owned count minus one, and that share goes to every
		// owned leader. Example: a gain of 300 with 4 owned leaders gives 300 / 3 = 100 XP each.
		// With one owned leader the divisor would be 0, so it is forced to 1. Integer division
		// drops the remainder, e.g. 100 over 3 leaders gives 33 each.
		if (leader == null)
			return;

		int removalGain = 0;
		LeaderData leaderData = LeaderInformations.Instance.GetLeaderFromType(leader.LeaderType);
		if (leaderData.Rarity == LeaderRarity.Rarity1)
			removalGain += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenBronze;
		else if (leaderData.Rarity == LeaderRarity.Rarity2)
			removalGain += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenSilver;
		else if (leaderData.Rarity == LeaderRarity.Rarity3)
			removalGain += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenGold;

		int leaderCount = PlayerGameplay.Instance.LeadersUnlocked.Count - 1;

		if (leaderCount == 0)
			leaderCount = 1;

		int xpGain = removalGain / leaderCount;

		foreach (var item in PlayerGameplay.Instance.LeadersUnlocked)
		{
			AddXPLeader(item, xpGain);
		}

		SaveManager.Instance.SaveGlobal();
	}

	/// <summary>
	/// Leaders whose level has no entry in XpLeaderPerLevel get nothing. Otherwise the XP is added
	/// and compared with the threshold for the current level; a level is granted only below level
	/// 5. At most one level is granted per call, whatever the amount.
	/// </summary>
	public static void AddXPLeader(LeaderInstance leader, int experience)
	{
		if (leader.Level >= LeaderInformations.Instance.XpLeaderPerLevel.Length)
		{
			return;
		}

		leader.XP += experience;
		int xpNeeded = LeaderInformations.Instance.XpLeaderPerLevel[leader.Level];

		LeadersGenerator generator = new LeadersGenerator();

		// Level up
		if (leader.XP >= xpNeeded)
		{
			if (leader.Level < 5)
				generator.GiveLevelLeader(leader);
		}
	}

	public void ClickBuyNoAd()
	{
		// Each purchase passes a success callback that grants the content, and BuyFailed, which
		// only logs.
		PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductNoAds, BuySuccessNoAds, BuyFailed);
	}

	public void ClickBuyStarterPack()
	{
		string id = PurchaseManager.ProductStarterPack;

		PurchaseManager.Instance.BuyProductID(id, BuySuccesStarterPack, BuyFailed);
	}

	public void ClickBuyMercenaryPack()
	{
		string id = PurchaseManager.ProductMercenaryPack;

		PurchaseManager.Instance.BuyProductID(id, BuySuccessMercenaryPack, BuyFailed);
	}

	public void OnClickBuyDailyLeader()
	{
		// Captured at click time so the success callback grants the hero that was offered, even if
		// the daily hero is regenerated before the purchase completes.
		m_leaderTypeToBuy = PlayerGameplay.Instance.DailyHeroType;

		PurchaseManager.Instance.BuyProductID(PurchaseManager.ProductDailyLeader, BuySuccessDailyLeader, BuyFailed);
	}

	/// <summary>
	/// Same new-or-duplicate branching as the packs, then marks the daily hero bought, saves, and
	/// shows the leader with a price of 0.
	/// </summary>
	private void BuySuccessDailyLeader(PurchaseEventArgs obj)
	{
		LeaderInstance li = LeaderInformations.Instance.GetLeaderInstance(m_leaderTypeToBuy);

		var isDuplicate = IsDuplicate(li.LeaderType);

		if (isDuplicate)
		{
			DuplicateBehavior(li);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(li);
			PlayerGameplay.Instance.PersistentLeader.Add(li);
		}

		PlayerGameplay.Instance.SetDailyHeroBought();
		SaveManager.Instance.SaveGlobal();

		ShowLeader(0, new LeaderSummon(li, isDuplicate));
	}

	private void BuySuccessMercenaryPack(PurchaseEventArgs obj)
	{
		BuyMercenaryPackMethod();
		PlayerGameplay.Instance.SetMercenaryPackBought();
		// The No Ads offer is hidden too, because both packs also set NoAds.
		ParentNoAds.gameObject.SetActive(false);
		ParentMercenaryPack.gameObject.SetActive(false);
	}

	private void BuySuccesStarterPack(PurchaseEventArgs obj)
	{
		BuyStarterPackMethod();
		PlayerGameplay.Instance.SetStarterPackBought();
		ParentNoAds.gameObject.SetActive(false);
		ParentStarterPack.gameObject.SetActive(false);
	}

	private void BuySuccessNoAds(PurchaseEventArgs obj)
	{
		PlayerGameplay.Instance.SetNoAds();
		ParentNoAds.gameObject.SetActive(false);
	}

	/// <summary>
	/// Grants three Rarity2 leaders. Each one is checked against the collection after the earlier
	/// ones were added, so two identical draws in one pack make the second a duplicate. Then it
	/// adds 8000 gems and sets NoAds and the pack flag. Passing false for anim grants everything
	/// without showing the summon room.
	/// </summary>
	public static void BuyMercenaryPackMethod(bool anim = true)
	{
		LeaderInstance b1 = LeaderInformations.Instance.GetNewLeaderInstance(LeaderRarity.Rarity2);
		var isDuplicate1 = IsDuplicate(b1.LeaderType);

		if (isDuplicate1)
		{
			DuplicateBehavior(b1);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(b1);
			PlayerGameplay.Instance.PersistentLeader.Add(b1);
		}

		LeaderInstance b2 = LeaderInformations.Instance.GetNewLeaderInstance(LeaderRarity.Rarity2);
		var isDuplicate2 = IsDuplicate(b2.LeaderType);

		if (isDuplicate2)
		{
			DuplicateBehavior(b2);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(b2);
			PlayerGameplay.Instance.PersistentLeader.Add(b2);
		}

		LeaderInstance b3 = LeaderInformations.Instance.GetNewLeaderInstance(LeaderRarity.Rarity2);
		var isDuplicate3 = IsDuplicate(b3.LeaderType);

		if (isDuplicate3)
		{
			DuplicateBehavior(b3);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(b3);
			PlayerGameplay.Instance.PersistentLeader.Add(b3);
		}

		PlayerGameplay.Instance.AddGems(8000, true);
		PlayerGameplay.Instance.SetNoAds();
		PlayerGameplay.Instance.SetMercenaryPackBought();

		if (anim)
		{
			ShowLeader(0, new LeaderSummon(b1, isDuplicate1), new LeaderSummon(b2, isDuplicate2), new LeaderSummon(b3, isDuplicate3));
		}
	}

	/// <summary>
	/// Grants one Rarity2 and two Rarity1 leaders, 5000 gems and NoAds. The display order b1, b, b2
	/// shows the Rarity2 leader last.
	/// </summary>
	public static void BuyStarterPackMethod(bool anim = true)
	{
		LeaderInstance b2 = LeaderInformations.Instance.GetNewLeaderInstance(LeaderRarity.Rarity2);
		var isDuplicate2 = IsDuplicate(b2.LeaderType);

		if (isDuplicate2)
		{
			DuplicateBehavior(b2);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(b2);
			PlayerGameplay.Instance.PersistentLeader.Add(b2);
		}

		LeaderInstance b1 = LeaderInformations.Instance.GetNewLeaderInstance(LeaderRarity.Rarity1);
		var isDuplicate1 = IsDuplicate(b1.LeaderType);

		if (isDuplicate1)
		{
			DuplicateBehavior(b1);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(b1);
			PlayerGameplay.Instance.PersistentLeader.Add(b1);
		}

		LeaderInstance b = LeaderInformations.Instance.GetNewLeaderInstance(LeaderRarity.Rarity1);
		var isDuplicate = IsDuplicate(b.LeaderType);

		if (isDuplicate)
		{
			DuplicateBehavior(b);
		}
		else
		{
			PlayerGameplay.Instance.LeadersUnlocked.Add(b);
			PlayerGameplay.Instance.PersistentLeader.Add(b);
		}

		PlayerGameplay.Instance.AddGems(5000, true);
		PlayerGameplay.Instance.SetNoAds();
		PlayerGameplay.Instance.SetStarterPackBought();



		if (anim)
		{
			ShowLeader(0, new LeaderSummon(b1, isDuplicate1), new LeaderSummon(b, isDuplicate), new LeaderSummon(b2, isDuplicate2));
		}
	}

	/// <summary>
	/// Six base classes are always available; reaching CrownsWanted[1] crowns adds four more, and
	/// reaching CrownsWanted[2] adds two more. Example: crowns between the two thresholds set index
	/// to 10, giving 10 classes.
	/// </summary>
	public static List<HeroClass> GetClassPoolAvailable()
	{
		List<HeroClass> classPoolAvailable = new List<HeroClass>();

		int playerCrowns = PlayerGameplay.Instance.Crowns;

		int index = 6;

		if (playerCrowns >= AdventureManager.Instance.CrownsWanted[2])
		{
			index = 12;
		}
		else if (playerCrowns >= AdventureManager.Instance.CrownsWanted[1])
		{
			index = 10;
		}
		classPoolAvailable.Add(HeroClass.Warrior);
		classPoolAvailable.Add(HeroClass.FireMagician);
		classPoolAvailable.Add(HeroClass.Archer);
		classPoolAvailable.Add(HeroClass.Healer);
		classPoolAvailable.Add(HeroClass.Barbarian);
		classPoolAvailable.Add(HeroClass.Merchant);
		if (index >= 10)
		{
			classPoolAvailable.Add(HeroClass.Ninja);
			classPoolAvailable.Add(HeroClass.Bard);
			classPoolAvailable.Add(HeroClass.ManaHealer);
			classPoolAvailable.Add(HeroClass.Peasant);
		}
		if (index >= 12)
		{
			classPoolAvailable.Add(HeroClass.Vampyr);
			classPoolAvailable.Add(HeroClass.Necromancer);
		}

		return classPoolAvailable;
	}

	/// <summary>
	/// Each frame, the countdowns are refreshed. An expired or bought starter pack is hidden. An
	/// expired daily hero is replaced immediately, and a bought one is hidden.
	/// </summary>
	private void Update()
	{
		if (ParentStarterPack.activeSelf)
		{
			if (PlayerGameplay.Instance.StarterpackBought == true)
			{
				ParentStarterPack.SetActive(false);
				return;
			}

			var targetTime = PlayerGameplay.Instance.TimeStarterPackEnd;
			var timer = targetTime - DateTime.Now;

			if (timer < TimeSpan.Zero)
			{
				ParentStarterPack.SetActive(false);
				return;
			}


			// Days are folded into the hours, e.g. 1 day 3 h 5 min 9 s displays as "27:05:09".
			int totalHours = timer.Hours + 24 * timer.Days;
			TextTimerStarterPack.text = totalHours.ToString(m_zeroPadding) + ":" + timer.Minutes.ToString(m_zeroPadding)
				+ ":" + timer.Seconds.ToString(m_zeroPadding);
		}

		if (DailyHeroUI.gameObject.activeSelf)
		{
			if (PlayerGameplay.Instance.IsDailyHeroBought())
			{
				DailyHeroUI.gameObject.SetActive(false);
				return;
			}

			var targetTime = PlayerGameplay.Instance.TimeDailyHeroEnd;
			var timer = targetTime - DateTime.Now;

			// The old offer expired while the shop was open, so a new hero is drawn and the UI is
			// re-initialized with it.
			if (timer < TimeSpan.Zero)
			{
				GenerateNewHeroOfTheDay();
				InitializeDailyHero();
				return;
			}


			int totalHours = timer.Hours + 24 * timer.Days;
			DailyHeroUI.TextTimer.text = totalHours.ToString(m_zeroPadding) + ":" + timer.Minutes.ToString(m_zeroPadding)
				+ ":" + timer.Seconds.ToString(m_zeroPadding);
		}
	}

	/// <summary>
	/// Same bought-or-expired test Update uses to hide the starter pack.
	/// </summary>
	private bool IsStarterPackAvailable()
	{
		if (PlayerGameplay.Instance.StarterpackBought == true)
			return false;

		var targetTime = PlayerGameplay.Instance.TimeStarterPackEnd;
		var timer = targetTime - DateTime.Now;

		if (timer < TimeSpan.Zero)
			return false;

		return true;
	}

	/// <summary>
	/// Check if the generate method needs to be called.
	/// </summary>
	/// <returns></returns>
	private bool NeedToGenerateDailyHero()
	{
		// Also true for the first call if the stored end time has never been set to a future time.
		return PlayerGameplay.Instance.TimeDailyHeroEnd < DateTime.Now;
	}

	/// <summary>
	/// Candidates are the Rarity3 leader types the player does not own. With none left, -1 is
	/// stored as the daily hero and false is returned; otherwise one candidate is chosen uniformly
	/// at random.
	/// </summary>
	private bool GenerateNewHeroOfTheDay()
	{
		List<int> availableDays = new List<int>();
		foreach (var leader in LeaderInformations.Instance.LeadersInfos)
		{
			if (leader.Rarity == LeaderRarity.Rarity3 && !PlayerGameplay.Instance.HasLeader(leader.LeaderType))
			{
				availableDays.Add(leader.LeaderType);
			}
		}

		if (availableDays.Count == 0)
		{
			PlayerGameplay.Instance.SetNewDailyHero(-1);
			return false;
		}


		int result = UnityEngine.Random.Range(0, availableDays.Count);

		int leaderType = availableDays[result];

		PlayerGameplay.Instance.SetNewDailyHero(leaderType);

		return true;
	}
}
