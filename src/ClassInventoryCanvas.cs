/*
 * Builds the heroes collection from LeaderInformations' leader list and the player's owned
 * leaders. Start counts owned leaders, makes one class button per distinct class, and opens one
 * class through ShowClass. ShowClass rebuilds the leader tiles and removes that class from
 * PlayerGameplay.NewLeader before refreshing the badges. Showing and hiding leader details both go
 * through BackbtnManager: ShowLeader registers ApplyHideLeader as the back action, and HideLeader
 * and OnClickBack call OnBack rather than hiding anything directly.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The heroes collection: a button per class, the leaders of the chosen class (those not yet owned
/// as black silhouettes), and the count owned out of all. Looking at a class clears its new-leader
/// badge.
/// </summary>
public class ClassInventoryCanvas : MonoBehaviour
{
	public HeroClassUI PrefabHeroClass;
	public Transform ParentClasses;
	public GameObject PrefabLeaderTile;
	public Transform ParentLeaders;
	public LeaderInformationsUI LeaderInfo;
	public TextMeshProUGUI TextClassName;
	public TextMeshProUGUI TextCount;

	/// <summary>
	/// Tiles of the class on show. ShowClass destroys and clears them before building the next
	/// class, so switching classes never piles up tiles.
	/// </summary>
	private readonly List<GameObject> m_tiles = new List<GameObject>();
	/// <summary>
	/// Set by the first OnClickBack and never cleared, so later clicks do nothing while the screen
	/// is closing.
	/// </summary>
	private bool m_closing;

	private void Start()
	{
		LeaderInfo.gameObject.SetActive(false);

		List<HeroClass> classes = new List<HeroClass>();
		int count = 0;
		int countUnlocked = 0;
		foreach (LeaderData data in LeaderInformations.Instance.LeadersInfos)
		{
			// Classes keep the order in which they first appear in LeadersInfos, and that order
			// sets the button order. count counts entries, so a leader type listed twice is
			// counted twice.
			if (!classes.Contains(data.Class))
				classes.Add(data.Class);
			count += 1;
			if (PlayerGameplay.Instance.HasLeader(data.LeaderType))
				countUnlocked += 1;
		}
		TranslationBase.SetTextAlreadyTranslated(TextCount, countUnlocked + " / " + count);

		foreach (HeroClass heroClass in classes)
		{
			HeroClassUI classUI = Instantiate(PrefabHeroClass, ParentClasses, false);
			classUI.ImageClass.sprite = MainMenuScene.Instance.Datas.GetClassIcon(heroClass);
			classUI.TextClass.text = HeroesTranslation.GetClassName(heroClass);
			classUI.SetClickAction(heroClass, ShowClass);
			PastilleBtnIndicator pastille = classUI.GetComponentInChildren<PastilleBtnIndicator>(true);
			if (pastille != null)
				pastille.PastilleType = GetPastilleType(heroClass);
		}

		// Opens on the first class with a new leader, if any.
		HeroClass firstClass = classes[0];
		// Classes are checked in button order, so when several classes have new leaders, the
		// earliest one in LeadersInfos is opened.
		foreach (HeroClass heroClass in classes)
		{
			if (PlayerGameplay.Instance.NewLeader.Contains(heroClass))
			{
				firstClass = heroClass;
				break;
			}
		}
		ShowClass(firstClass);
	}

	public void ShowClass(HeroClass heroClass)
	{
		foreach (GameObject tile in m_tiles)
		{
			Destroy(tile);
		}
		m_tiles.Clear();

		TranslationBase.SetTextAlreadyTranslated(TextClassName, HeroesTranslation.GetClassName(heroClass));

		List<LeaderData> leaders = LeaderInformations.Instance.LeadersInfos.FindAll(l => l.Class == heroClass);
		// Sorts by Rarity ascending and breaks ties by LeaderType. For example, two leaders of
		// equal rarity come out in the order of their LeaderType values.
		leaders.Sort((x, y) => x.Rarity != y.Rarity ? x.Rarity.CompareTo(y.Rarity) : x.LeaderType.CompareTo(y.LeaderType));

		foreach (LeaderData data in leaders)
		{
			GameObject tile = Instantiate(PrefabLeaderTile, ParentLeaders, false);
			m_tiles.Add(tile);
			Image image = tile.GetComponent<Image>();
			TextMeshProUGUI textLevel = tile.GetComponentInChildren<TextMeshProUGUI>(true);
			// Ownership is found by matching LeaderType in LeadersUnlocked. A match gets the
			// leader's real image, its level and a click listener that opens its details.
			LeaderInstance leader = PlayerGameplay.Instance.LeadersUnlocked.Find(l => l.LeaderType == data.LeaderType);
			if (leader != null)
			{
				GameTools.SetLeaderImage(image, leader);
				TranslationBase.SetTextAlreadyTranslated(textLevel, leader.Level.ToString());
				// leader is declared inside the loop body, so each tile's listener captures and
				// opens its own leader.
				tile.GetComponent<Button>().onClick.AddListener(() => ShowLeader(leader));
			}
			else
			{
				// Unowned leaders get their sprite tinted black as a silhouette, an empty level
				// text and no click listener, so their tile does nothing when pressed.
				image.sprite = GameTools.GetSpriteFromLeaderType(data.LeaderType);
				image.color = Color.black;
				TranslationBase.SetTextAlreadyTranslated(textLevel, string.Empty);
			}
		}

		// Runs on every show, so a class stops counting as new once its tiles have been built.
		PlayerGameplay.Instance.NewLeader.Remove(heroClass);
		// Refreshes every badge under this canvas, not only this class's badge.
		// GetComponentsInChildren is called without includeInactive, so badges on inactive objects
		// are skipped.
		foreach (PastilleBtnIndicator pastille in GetComponentsInChildren<PastilleBtnIndicator>())
		{
			pastille.Refresh();
		}
	}

	public void ShowLeader(LeaderInstance leader)
	{
		LeaderInfo.gameObject.SetActive(true);
		LeaderInfo.Initialize(leader);
		// With this registered, a back press or HideLeader (through OnBack) closes the details
		// panel.
		BackbtnManager.Instance.RegisterBackAction(ApplyHideLeader);
	}

	public void HideLeader()
	{
		BackbtnManager.Instance.OnBack();
	}

	public void ApplyHideLeader()
	{
		LeaderInfo.gameObject.SetActive(false);
	}

	public void OnClickBack()
	{
		if (m_closing) return;
		m_closing = true;
		BackbtnManager.Instance.OnBack();
	}

	public void ApplyClose()
	{
		MainMenuScene.Instance.RefreshPastille();
		Destroy(gameObject);
	}

	/// <summary>
	/// Maps each class to its own badge type. Any class not listed falls back to the general HEROES
	/// badge.
	/// </summary>
	private static PastilleType GetPastilleType(HeroClass heroClass)
	{
		switch (heroClass)
		{
			case HeroClass.Warrior: return PastilleType.HERO_WARRIOR;
			case HeroClass.FireMagician: return PastilleType.HERO_MAGICIAN;
			case HeroClass.Archer: return PastilleType.HERO_RANGER;
			case HeroClass.Healer: return PastilleType.HERO_HEALER;
			case HeroClass.Barbarian: return PastilleType.HERO_BARBARIAN;
			case HeroClass.Merchant: return PastilleType.HERO_MERCHANT;
			case HeroClass.Bard: return PastilleType.HERO_BARDE;
			case HeroClass.Ninja: return PastilleType.HERO_NINJA;
			case HeroClass.Peasant: return PastilleType.HERO_PEASANT;
			case HeroClass.ManaHealer: return PastilleType.HERO_ARCANIST;
			case HeroClass.Necromancer: return PastilleType.HERO_NECRO;
			case HeroClass.Vampyr: return PastilleType.HERO_VAMPIRE;
			default: return PastilleType.HEROES;
		}
	}
}
