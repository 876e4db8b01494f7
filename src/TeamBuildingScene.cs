using System.Collections.Generic;
using com.pelnerix.dts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the TeamBuilding scene: the player picks one of the compositions owned (free or
/// bought) for a classic run, a daily challenge or a random-team adventure. A classic run first
/// offers the unlocked run effects, and gets its new run save here.
/// </summary>
public class TeamBuildingScene : MonoBehaviour
{
	public GameObject CompositionPrefab;
	public Transform CompositionsParent;
	public CanvasRunEffectSelection CanvasRunEffect;
	public Image[] SelectedClasses;
	public TextMeshProUGUI TextCompositionName;
	public Transform SelectionMarker;
	public Button ButtonNext;

	[Header("Classic run")]
	public int ClassicWorldDifficulty = 1;
	public int ClassicItemsPowerPool = 1;

	private readonly List<CompositionUI> m_compositionsUI = new List<CompositionUI>();
	private List<int> m_runEffects = new List<int>();
	private CompositionInformation m_composition;

	void Start()
	{
		CanvasLoading.Instance.SetBlack();
		CanvasLoading.Instance.UnFade();

		foreach (CompositionInformation composition in GetCompositionsOwned())
		{
			CompositionUI compositionUI = Instantiate(CompositionPrefab, CompositionsParent).GetComponent<CompositionUI>();
			compositionUI.Initialize(OnClickComposition, composition);
			m_compositionsUI.Add(compositionUI);
		}

		ButtonNext.interactable = false;
		if (m_compositionsUI.Count > 0)
			m_compositionsUI[0].Click();

		// The run effects window registers its own back action, which leaves the scene.
		if (AdventureManager.Instance.CurrentAdventure == null && PlayerGameplay.Instance.RunEffectsUnlocked.Count > 0)
		{
			CanvasRunEffect.gameObject.SetActive(true);
			CanvasRunEffect.SetLinkedScene(this);
			CanvasRunEffect.Initialize();
		}
		else
		{
			CanvasRunEffect.gameObject.SetActive(false);
			BackbtnManager.Instance.RegisterBackAction(ApplyBack);
		}

		SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);
	}

	/// <summary>
	/// The compositions without price and those bought or unlocked by the adventures, cheapest
	/// first.
	/// </summary>
	private List<CompositionInformation> GetCompositionsOwned()
	{
		List<CompositionInformation> compositions = new List<CompositionInformation>();
		foreach (CompositionInformation composition in CompositionInformations.Instance.CompositionInfos)
		{
			if (composition.Price == 0 || PlayerGameplay.Instance.CompositionsUnlocked.Contains(composition.ID))
				compositions.Add(composition);
		}
		compositions.Sort(new CompositionComparer());
		return compositions;
	}

	private void OnClickComposition(CompositionInformation composition, Transform tile)
	{
		m_composition = composition;
		for (int i = 0; i < SelectedClasses.Length; i++)
		{
			bool used = i < composition.Classes.Length;
			SelectedClasses[i].enabled = used;
			if (used)
				SelectedClasses[i].sprite = HeroInformations.Instance.GetDefaultSprite(composition.Classes[i]);
		}
		TranslationBase.SetText(TextCompositionName, "COMPOSITION_" + composition.ID);
		SelectionMarker.position = tile.position;
		ButtonNext.interactable = true;
	}

	public void SetRunEffects(List<int> runEffects)
	{
		m_runEffects = new List<int>(runEffects);
	}

	/// <summary>
	/// An adventure already has its run save and goes on to its preparation; a classic run gets a
	/// new run save from the first world and chooses its leaders.
	/// </summary>
	public void OnClickNext()
	{
		if (m_composition == null)
			return;

		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
		BackbtnManager.Instance.DePopSpecificAction(ApplyBack);
		BackbtnManager.Instance.DePopSpecificAction(CanvasRunEffect.ApplyClose);

		PlayerGameplay.Instance.SetComposition(m_composition);
		PlayerGameplay.Instance.InitializeHeroes();

		if (AdventureManager.Instance.CurrentAdventure != null)
		{
			GameTools.LoadScene("PrepareAdventure");
			return;
		}

		SaveManager.Instance.CurrentRunSave = new RunSave();
		SaveManager.Instance.CurrentRunSave.WorldIndex = 0;
		SaveManager.Instance.CurrentRunSave.WorldDifficulty = ClassicWorldDifficulty;
		SaveManager.Instance.CurrentRunSave.ItemsPowerPool = ClassicItemsPowerPool;
		SaveManager.Instance.CurrentRunSave.RunEffectIndexes.Add(m_runEffects);
		// A hardcore run is the harder mode, kept with the run's effects when it is resumed.
		if (PlayerGameplay.Instance.IsHardCore && !m_runEffects.Contains((int)RunEffectType.HarderFight))
			SaveManager.Instance.CurrentRunSave.RunEffectIndexes.Add((int)RunEffectType.HarderFight);
		GameTools.LoadScene("TeamBuildingLeader");
	}

	public void OnClickBack()
	{
		BackbtnManager.Instance.OnBack();
	}

	/// <summary>
	/// A random-team adventure returns to the chooser; classic runs and the daily challenge return
	/// to the menu.
	/// </summary>
	public void ApplyBack()
	{
		AdventureInformation adventure = AdventureManager.Instance.CurrentAdventure;
		if (adventure != null && !adventure.DailyChallenge)
			GameTools.LoadScene("ChooseAdventure");
		else
			GameTools.LoadScene("MainMenu");
	}
}
