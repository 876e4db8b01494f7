/*
 * Drives the adventure selection screen, showing one page of adventures at a time across the fixed
 * AdventureSelectors. Initialize rebuilds the current page: composition unlocks, selector
 * contents, the lock panel, the chapter background and run-effect unlocks. It runs from Start and
 * after every page change. A chapter unlocks when the player reaches its crown threshold in
 * AdventureManager.CrownsWanted, or when it is bought with gems at the price from
 * GetPriceForChapter. While the unlock animation plays, m_inAnim blocks paging and back, and
 * StartAdventure fills a fresh RunSave from the chosen adventure and loads the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.pelnerix.dts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChooseAdventureScene : MonoBehaviour
{ 
	public List<AdventureSelectorUI>		AdventureSelectors;
	public CanvasRunEffectAventure			CanvasRunEffect;
	public TextMeshProUGUI					TextPageCount;
	public TextMeshProUGUI					TextGems;
	public TextMeshProUGUI					TextCrowns;
	public GameObject						LockChapter;
	public TextMeshProUGUI					TextCrownsNeeded;
	public TextMeshProUGUI					TextGemsPrice;
	public Sprite 							RandomClassSprite;
	public Transform						LockShakeItem;
	public Button 							ButtonNextPage;
	public Button 							ButtonPreviousPage;
	public Button 							ButtonBack;
	[Header("Anim Unlock")]
	public CanvasGroup						BuyGroup;
	public SpriteAnimation[]				Animations;
	public Image							GreyedBG;

	private GameObject						m_background;

	private int								m_pagesCount;
	private bool							m_errorAnimLock;
	private bool 							m_inAnim;
	/// <summary>
	/// Static, so the shown page survives leaving and reloading this scene. Paging keeps
	/// s_currentFirstIndex equal to s_currentPage times the selector count, which is the index in
	/// AdventuresAvailable of the page's first adventure.
	/// </summary>
	private static int 						s_currentFirstIndex;
	private static int 						s_currentPage;

	void Start()
	{
		// Recording chapter 0 as unlocked means Initialize hides the lock on the first page.
		if(!PlayerGameplay.Instance.ChaptersUnlocked.Contains(0))
			PlayerGameplay.Instance.ChaptersUnlocked.Add(0);


		CanvasLoading.Instance.SetBlack();
		CanvasLoading.Instance.UnFade();
		
		if (BackbtnManager.Instance != null)
		{
			BackbtnManager.Instance.RegisterBackAction(ApplyBack);
		}  


		SetTextGems(PlayerGameplay.Instance.Gems.ToString());
		TextCrowns.SetTextAlreadyTranslated(PlayerGameplay.Instance.Crowns.ToString());
		
		//Pages
		m_pagesCount	= AdventureManager.Instance.AdventuresAvailable.Count / AdventureSelectors.Count;

		Initialize();

		// Tuto
		if(PlayerGameplay.Instance.TutorialStep == 0)
		{
			GameObject handPrefab = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
			handPrefab.transform.SetParent(AdventureSelectors[0].transform, false);
			handPrefab.transform.localPosition = new Vector3(16, -8, 0);

			for (int i = 0; i < AdventureSelectors.Count; i++)
			{
				if(i != 0)
					AdventureSelectors[i].Disable();
			}

			GraphicsTool.DarkenUI(ButtonNextPage.gameObject);
			GraphicsTool.DarkenUI(ButtonBack.gameObject);
			GraphicsTool.DarkenUI(ButtonPreviousPage.gameObject);

			ButtonNextPage.interactable = false;
			ButtonPreviousPage.interactable = false;
			ButtonBack.interactable = false;
		}

		// Tuto
		if(PlayerGameplay.Instance.TutorialStep == 3)
		{
			GameObject handPrefab = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
			handPrefab.transform.SetParent(AdventureSelectors[1].transform, false);
			handPrefab.transform.localPosition = new Vector3(16, -8, 0);

			for (int i = 0; i < AdventureSelectors.Count; i++)
			{
				if(i != 1)
					AdventureSelectors[i].Disable();
			}

			GraphicsTool.DarkenUI(ButtonNextPage.gameObject);
			GraphicsTool.DarkenUI(ButtonPreviousPage.gameObject);
			GraphicsTool.DarkenUI(ButtonBack.gameObject);

			ButtonNextPage.interactable = false;
			ButtonPreviousPage.interactable = false;
			ButtonBack.interactable = false;
		}

		SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);
		
	}

	private void SetTextGems(string text)
	{
		TextGems.SetTextAlreadyTranslated(text);
	}

	void Initialize()
	{
		UnlockCompositions();
		
		//Selectors
		int i = 0;
		foreach (var s in AdventureSelectors)
		{
			// Selector i shows adventure s_currentFirstIndex + i, e.g. page 2 with 5 selectors
			// shows indices 10 to 14, so AdventuresAvailable must reach that far.
			s.Initialize(OnClickAdventure, AdventureManager.Instance.AdventuresAvailable[s_currentFirstIndex + i]);
			// A seed of -1 is the case StartAdventure sends to TeamBuilding; here it only swaps
			// the selector's sprite.
			if (AdventureManager.Instance.AdventuresAvailable[s_currentFirstIndex + i].Seed == -1)
				s.SetSpecialAdventureSprites(RandomClassSprite);
			
			++i;
		}

		// Player is locked until he have enough crown
		if (PlayerGameplay.Instance.Crowns == 0 && s_currentPage == 0)
		{
			for (int j = 1; j < AdventureSelectors.Count; j++)
			{
				AdventureSelectors[j].Disable();
			}
		}

		// Texts
		TextPageCount.SetTextAlreadyTranslated(s_currentPage + 1 + " / " + m_pagesCount);


		// Check unlock and lock texts
		if (PlayerGameplay.Instance.ChaptersUnlocked.Contains(s_currentPage))
		{
			LockChapter.SetActive(false);
		}
		else
		{
			// Reaching the threshold records the chapter as unlocked for good. The unlock
			// animation plays only while the UnlockChapterAnimation counter is positive, and each
			// play consumes one.
			if (PlayerGameplay.Instance.Crowns >= AdventureManager.Instance.CrownsWanted[s_currentPage] )
			{
				if (!PlayerGameplay.Instance.ChaptersUnlocked.Contains(s_currentPage))
					PlayerGameplay.Instance.ChaptersUnlocked.Add(s_currentPage);
				if(PlayerGameplay.Instance.UnlockChapterAnimation > 0)
				{
					// ShowLock resets the lock to its visible starting frame before AnimUnlock
					// fades and plays it.
					ShowLock(); //Enable anims to play
					--PlayerGameplay.Instance.UnlockChapterAnimation;
					StartCoroutine(AnimUnlock());
				}
				else
				{
					LockChapter.SetActive(false);
				}
			}
			else
			{
				// Below the threshold the lock stays up with the gem price and crown progress,
				// e.g. "7 / 20".
				TextGemsPrice.SetTextAlreadyTranslated(GetPriceForChapter().ToString());
				TextCrownsNeeded.SetTextAlreadyTranslated(PlayerGameplay.Instance.Crowns + " / " + AdventureManager.Instance.CrownsWanted[s_currentPage]);
				ShowLock();
			}
		}
		
		//Background
		GameObject bgPrefab = Resources.Load("Environments/" + AdventureManager.Instance.ChapterBackground[s_currentPage]) as GameObject;
		// The previous chapter's background is destroyed before the new one is created, so page
		// changes leave a single instance.
		if (m_background != null)
		{
			Destroy(m_background);
			m_background = null;
		}
		m_background = (GameObject) Instantiate(bgPrefab);
		m_background.transform.localScale = new Vector3(5, 5, 5);
		
		//RunEffect
		UnlockRunEffect();
	}
	
	/// <summary>
	/// Available adventures open CanvasRunEffect first when they carry run effects, otherwise they
	/// start directly. Unavailable ones get an AdventureState for their LevelIndex added and saved,
	/// then the selector is marked available and the gem text refreshed.
	/// </summary>
	void OnClickAdventure(AdventureSelectorUI adventureUI, AdventureInformation m_aventureInfos)
	{
		if (adventureUI.Available)
		{
			SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
			if(m_aventureInfos.RunEffects.Count > 0)
			{
				CanvasRunEffect.gameObject.SetActive(true);
				CanvasRunEffect.Initialize(m_aventureInfos);
			}
			else
			{
				StartAdventure(m_aventureInfos);
			}
		}
		else
		{
			GlobalSave.Types.AdventureState state = new GlobalSave.Types.AdventureState();
			state.LevelIndex = m_aventureInfos.LevelIndex;
			PlayerGameplay.Instance.AdventuresStates.Add(state);
			SaveManager.Instance.SaveGlobal();
			adventureUI.SetAvailable();
			SetTextGems(PlayerGameplay.Instance.Gems.ToString());
		}
	}
	
	public void NextPage()
	{
		if(m_inAnim)
			return;
		
		//Index
		if (s_currentPage == m_pagesCount - 1)
		{
			s_currentFirstIndex = 0;
			s_currentPage = 0;
		}
		else
		{
			s_currentFirstIndex += AdventureSelectors.Count;
			++s_currentPage;
		}
		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
		Initialize();
	}
	
	public void PreviousPage()
	{
		if(m_inAnim)
			return;
		
		//Index
		if (s_currentPage == 0)
		{
			s_currentPage = m_pagesCount - 1;
			s_currentFirstIndex = AdventureSelectors.Count * s_currentPage;
		}
		else
		{
			--s_currentPage;
			s_currentFirstIndex -= AdventureSelectors.Count;
			if (s_currentFirstIndex < 0)
				s_currentFirstIndex = 0;
		}
		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
		Initialize();
	}

	void ShowLock()
	{
		LockChapter.SetActive(true);

		BuyGroup.alpha = 1;
		// A zero duration sets the alpha at once.
		GreyedBG.CrossFadeAlpha(1, 0, true); // True because BG object is disabled at start

		foreach(SpriteAnimation anim in Animations)
		{
			anim.SetSprite(0);
		}
	}

	/// <summary>
	/// Fades the buy controls and greyed background over 0.2 s, plays each sprite animation once,
	/// then hides the lock 1.2 s later. m_inAnim stays set for the whole 1.4 s, so paging and back
	/// are ignored.
	/// </summary>
	IEnumerator AnimUnlock()
	{
		m_inAnim = true;
		LeanTween.alphaCanvas(BuyGroup, 0, 0.2f);
		GreyedBG.CrossFadeAlpha(0, 0.2f, ignoreTimeScale: false);
		yield return new WaitForSeconds(0.2f);
		foreach(SpriteAnimation anim in Animations)
		{
			anim.PlayOnce();
		}

		yield return new WaitForSeconds(1.2f);

		LockChapter.SetActive(false);
		m_inAnim = false;
	}
	
	/// <summary>
	/// Static and driven only by infos, so it doesn't read this screen's page state. Global data is
	/// saved before CurrentRunSave is replaced.
	/// </summary>
	public static void StartAdventure(AdventureInformation infos)
	{
		AdventureManager.Instance.CurrentAdventure = infos;

		SaveManager.Instance.SaveGlobal();
		SaveManager.Instance.CurrentRunSave = new RunSave();
		// WorldIndex is the first entry of Worlds minus one, e.g. 3 gives 2.
		SaveManager.Instance.CurrentRunSave.WorldIndex = infos.Worlds[0] - 1;
		SaveManager.Instance.CurrentRunSave.WorldDifficulty = infos.WorldDifficulty;
		SaveManager.Instance.CurrentRunSave.ItemsPowerPool = infos.ItemsPowerPool;
		foreach (var re in infos.RunEffects)
		{
			SaveManager.Instance.CurrentRunSave.RunEffectIndexes.Add((int)re);
		}
		// Removes the back action registered in Start before the scene is left.
		BackbtnManager.Instance.DePopBackAction();



		// Random
		if (infos.Seed == -1)
		{
			GameTools.LoadScene("TeamBuilding");
		}
		// Normal
		else
		{
			PlayerGameplay.Instance.SetComposition(infos.Composition);
			PlayerGameplay.Instance.InitializeHeroes();
			// Tuto
			if (PlayerGameplay.Instance.TutorialStep <= 1)
			{
				GameTools.LoadScene("MainGameplay");
			}
			else
			{
				GameTools.LoadScene("PrepareAdventure");
			}
		}
	}

	public void OnClickBack()
	{
		if(m_inAnim)
			return;

		BackbtnManager.Instance.OnBack();
	}

	/// <summary>
	/// This is the action registered with BackbtnManager in Start.
	/// </summary>
	public void ApplyBack()
	{
		GameTools.LoadScene("MainMenu");
	}

	public void OnClickBuyChapter()
	{
		// ErrorAnimLockDelay sets this flag for 0.5 s after a failed purchase, so repeated taps
		// don't stack the shake and text error animations.
		if(m_errorAnimLock)
			return;

		int price = GetPriceForChapter();
		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
		// On success the chapter is recorded, its run effects and compositions unlocked and the
		// gems deducted. The same AnimUnlock as for crown unlocks then plays.
		if(PlayerGameplay.Instance.Gems >= price)
		{
			PlayerGameplay.Instance.ChaptersUnlocked.Add(s_currentPage);
			UnlockRunEffect();
			PlayerGameplay.Instance.RemoveGems(price);

			AnalyticsTool.UnlockChapter(s_currentPage, price, PlayerGameplay.Instance.Crowns, PlayerGameplay.Instance.TimePlayed, PlayerGameplay.Instance.GemsSinceInstall);
			AnalyticsTool.UnlockChapterWithCrown(s_currentPage, PlayerGameplay.Instance.Crowns, PlayerGameplay.Instance.TimePlayed, PlayerGameplay.Instance.GemsSinceInstall);

			StartCoroutine(AnimUnlock());
			SetTextGems(PlayerGameplay.Instance.Gems.ToString());
			UnlockCompositions();
		}
		else
		{
			BaseGameEvent.ShakeItemBig(LockShakeItem, this);
			StartCoroutine(BaseGameEvent.TextErrorAnim(TextGemsPrice, 2, Color.black));
			StartCoroutine(ErrorAnimLockDelay());
		}
	}

	IEnumerator ErrorAnimLockDelay()
	{
		m_errorAnimLock = true;
		yield return new WaitForSeconds(0.5f);
		m_errorAnimLock = false;
	}

	/// <summary>
	/// Walks all adventures in groups of five per chapter (chapterIndex = i / 5, so i 0 to 4 is
	/// chapter 0 and 5 to 9 is chapter 1). It adds each run effect not yet unlocked and stops at
	/// the first chapter whose crown threshold exceeds the player's crowns.
	/// </summary>
	public static void UnlockRunEffect()
	{
		int i = 0;
		int chapterIndex = 0;
		foreach (var run in AdventureManager.Instance.AdventuresAvailable)
		{
			if(PlayerGameplay.Instance.Crowns < AdventureManager.Instance.CrownsWanted[chapterIndex])
				break;

			if(AdventureManager.Instance.AdventuresAvailable[i].RunEffects.Count != 0)
			{
				foreach (RunEffectType effect in AdventureManager.Instance.AdventuresAvailable[i].RunEffects)
				{
					if (!PlayerGameplay.Instance.RunEffectsUnlocked.Contains((int)effect))
					{
						PlayerGameplay.Instance.AddRunEffect((int)effect);
					}
				}
			}
			++i;
			chapterIndex = i / 5;
		}
	}

	/// <summary>
	/// Adds the composition of each of five adventures from the current page's first index when the
	/// page's chapter is unlocked or its threshold met. The condition doesn't depend on i, so
	/// either all five are added or none, and ones already unlocked are skipped.
	/// </summary>
	private void UnlockCompositions()
	{
		for (int i = 0; i < 5; i++)
		{
			if (PlayerGameplay.Instance.Crowns >= AdventureManager.Instance.CrownsWanted[s_currentPage] || PlayerGameplay.Instance.ChaptersUnlocked.Contains(s_currentPage))
			{
				AdventureInformation infos = AdventureManager.Instance.AdventuresAvailable[s_currentFirstIndex + i];
				if (!PlayerGameplay.Instance.CompositionsUnlocked.Contains(infos.CompositionID))
				{
					Debug.Log("Add composition " + infos.CompositionID);
					PlayerGameplay.Instance.CompositionsUnlocked.Add(infos.CompositionID);
				}
			}
		}
	}



	/// <summary>
	/// The first page and any chapter whose crown threshold is met cost 0 gems.
	/// </summary>
	private int GetPriceForChapter()
	{
		if(s_currentPage == 0)
			return 0;

		int currentCrownWanted = AdventureManager.Instance.CrownsWanted[s_currentPage];
		int previousCrownWanted = AdventureManager.Instance.CrownsWanted[s_currentPage - 1];
		if (PlayerGameplay.Instance.Crowns >= currentCrownWanted)
		{
			return 0;
		}


		// maxPrice is scaled by (1 - (crowns/wanted)^2.5) / (1 - (previousWanted/wanted)^2.5),
		// giving maxPrice at the previous chapter's threshold and falling toward 0 at this one.
		// E.g. thresholds 10 and 20, 15 crowns and a max of 1000: 0.75^2.5 is about 0.487, 0.5^2.5
		// about 0.177, and 1000 * 0.513 / 0.823 is about 623.
		int maxPrice = AdventureManager.Instance.PriceMax[s_currentPage];
		int currentCrowns = PlayerGameplay.Instance.Crowns;
		float xInCurrent = (float)currentCrowns / currentCrownWanted;
		float xInPrevious = (float)previousCrownWanted / currentCrownWanted;
		
		float currentCurve = Mathf.Pow(xInCurrent, 2.5f);
		float previousCurve = Mathf.Pow(xInPrevious, 2.5f);
		int price = (int) (maxPrice * (1 - currentCurve) / (1 - previousCurve));
		// Adds the gap to the next multiple of 50, e.g. 623 + 50 - 23 = 650.
		price = price + 50 - (price % 50);
		return price;
	}
}
