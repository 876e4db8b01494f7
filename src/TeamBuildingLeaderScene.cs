using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the TeamBuildingLeader scene: for each class of the team the player picks one of
/// his leaders of that class, or none; the shop can be opened to summon more. Next hands the
/// leaders to the team, starts the run's achievements, writes the run save and loads the fight.
/// </summary>
public class TeamBuildingLeaderScene : MonoBehaviour
{
	public Image[] ClassImages;
	public Image[] LeaderImages;
	public TextMeshProUGUI[] LeaderNames;
	public TextMeshProUGUI[] LeaderLevels;
	public GameObject PrefabShopCanvas;

	private readonly List<List<LeaderInstance>> m_leaders = new List<List<LeaderInstance>>();
	private readonly List<LeaderInstance> m_selected = new List<LeaderInstance>();

	void Start()
	{
		CanvasLoading.Instance.SetBlack();
		CanvasLoading.Instance.UnFade();
		BackbtnManager.Instance.RegisterBackAction(ApplyBack);
		Initialize();
		SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);
	}

	/// <summary>
	/// Lists the player's leaders of each class, highest level first. A leader already chosen is
	/// kept; otherwise the best one is taken.
	/// </summary>
	public void Initialize()
	{
		HeroClass[] classes = PlayerGameplay.Instance.Composition.Classes;
		List<LeaderInstance> previous = new List<LeaderInstance>(m_selected);
		m_leaders.Clear();
		m_selected.Clear();
		for (int i = 0; i < classes.Length; i++)
		{
			List<LeaderInstance> leaders = PlayerGameplay.Instance.LeadersUnlocked.FindAll(leader => leader.HeroClass == classes[i]);
			leaders.Sort((a, b) => b.Level.CompareTo(a.Level));
			m_leaders.Add(leaders);

			if (i < previous.Count && previous[i] != null && leaders.Contains(previous[i]))
				m_selected.Add(previous[i]);
			else
				m_selected.Add(leaders.Count > 0 ? leaders[0] : null);

			if (i < ClassImages.Length)
				ClassImages[i].sprite = HeroInformations.Instance.GetDefaultSprite(classes[i]);
			ShowLeader(i);
		}
	}

	/// <summary>
	/// Steps the class's choice to its next leader, and after the last one to no leader.
	/// </summary>
	public void OnClickLeader(int classIndex)
	{
		if (classIndex < 0 || classIndex >= m_leaders.Count)
			return;
		List<LeaderInstance> leaders = m_leaders[classIndex];
		int next = leaders.IndexOf(m_selected[classIndex]) + 1;
		m_selected[classIndex] = next < leaders.Count ? leaders[next] : null;
		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
		ShowLeader(classIndex);
	}

	private void ShowLeader(int classIndex)
	{
		if (classIndex >= LeaderImages.Length)
			return;
		LeaderInstance leader = m_selected[classIndex];
		if (leader == null)
		{
			LeaderImages[classIndex].sprite = HeroInformations.Instance.GetDefaultSprite(PlayerGameplay.Instance.Composition.Classes[classIndex]);
			TranslationBase.SetText(LeaderNames[classIndex], "LEADER_NONE");
			TranslationBase.SetTextAlreadyTranslated(LeaderLevels[classIndex], string.Empty);
		}
		else
		{
			LeaderImages[classIndex].sprite = GameTools.GetSpriteFromLeaderType(leader.LeaderType);
			TranslationBase.SetTextAlreadyTranslated(LeaderNames[classIndex], leader.Name);
			TranslationBase.SetTextAlreadyTranslated(LeaderLevels[classIndex], leader.Level.ToString());
		}
	}

	private List<LeaderInstance> GetSelectedLeaders()
	{
		return m_selected.FindAll(leader => leader != null);
	}

	public void OnClickShop()
	{
		ShopCanvas shop = Instantiate(PrefabShopCanvas).GetComponent<ShopCanvas>();
		shop.SetLeaderSelectScene(this);
		shop.Initialize();
		BackbtnManager.Instance.RegisterBackAction(shop.ApplyClose);
	}

	public void OnClickNext()
	{
		SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
		BackbtnManager.Instance.DePopSpecificAction(ApplyBack);

		PlayerGameplay.Instance.Composition.LeaderDatas = GetSelectedLeaders();
		AchievementsManager.Instance.ResetAchievements();
		AchievementsManager.Instance.ProgressTracker = new AchievementsProgressTracker();
		SaveManager.Instance.SaveRun();
		GameTools.LoadScene("MainGameplay");
	}

	public void OnClickBack()
	{
		BackbtnManager.Instance.OnBack();
	}

	/// <summary>
	/// Back to the adventure's preparation, or to the team choice of a classic run.
	/// </summary>
	public void ApplyBack()
	{
		if (AdventureManager.Instance.CurrentAdventure != null)
			GameTools.LoadScene("PrepareAdventure");
		else
			GameTools.LoadScene("TeamBuilding");
	}
}
