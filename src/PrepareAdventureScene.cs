/*
 * Shows an adventure's team before the run begins. Start fades in, registers ApplyBack and fills
 * the class portraits, descriptions and achievement rows from AdventureManager's current
 * adventure. Clicking a portrait slides its description panel up with LeanTween, sliding the open
 * one down first; m_inAnim ignores clicks while this runs. When TutorialStep is 3, a coroutine
 * shows messages, highlights and a pointing hand, and it advances only when the portrait at index
 * 2 is clicked. Back leads to TeamBuilding for the daily challenge and to ChooseAdventure
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class ClassUIButton
{
	public Image Display;
	public Image BackgroundSelected;
}

public class PrepareAdventureScene : MonoBehaviour
{
	public List<ClassDescriptionUI> ClassDescriptionUI;
	public List<AchievementDescriptionUI> AchievementsUI;
	public TextMeshProUGUI AdventureTitle;
	public ClassUIButton[] Classes;
	public Sprite[] ProgressBarSprites;
	public Sprite ProgressBarFailedSprite, ProgressBarDoneSprite;

	[Header("Tutorial")]
	[Space]
	public Transform RootCanvas;
	public RectTransform HealerSprite;
	public RectTransform BackgroundClass;
	public Button ReturnButton;
	public Button NextButton;

	private AdventureInformation m_adventureInfo;
	private HeroClass[] m_classes;
	private int m_currentDescriptionIndex;
	/// <summary>
	/// Nullable tutorial flag: null until the click step begins, false while it waits, true once
	/// portrait 2 has been clicked.
	/// </summary>
	private bool? m_clickTutorial;
	private bool m_inAnim;
	/// <summary>
	/// True only while the tutorial runs; it limits which portraits ShowClassInformation accepts.
	/// </summary>
	private bool m_isTutorial;

	/// <summary>
	/// Local Y positions of a description panel when shown and when hidden.
	/// </summary>
	private const float m_showY = 11f;
	private const float m_hideY = 65.6f;
	
	public void Start()
	{
		CanvasLoading.Instance.SetBlack();
		CanvasLoading.Instance.UnFade(0.2f);
		BackbtnManager.Instance.RegisterBackAction(ApplyBack);
		Initialize(AdventureManager.Instance.CurrentAdventure);
        SoundsManager.PlayMusic(MusicListManager.Instance.MusicMenu);
    }

	public void Initialize( AdventureInformation infos )
	{
		m_isTutorial = PlayerGameplay.Instance.TutorialStep == 3;
		// -1 means no description panel is open.
		m_currentDescriptionIndex = -1;
		m_adventureInfo = infos;

		// A seed of -1, set by MainMenuScene for the daily challenge, takes the classes from the
		// player's composition.
		if (infos.Seed == -1)
			m_classes = PlayerGameplay.Instance.Composition.Classes;
		else
			m_classes = m_adventureInfo.Composition.Classes;
		// The title key is CLASSIC_DAILY for the daily challenge, otherwise
		// ADV_{LevelIndex-1}_NAME; LevelIndex 3 gives ADV_2_NAME.
		TranslationBase.SetText(AdventureTitle, infos.DailyChallenge ? "CLASSIC_DAILY" : string.Format("ADV_{0}_NAME", infos.LevelIndex -1), string.Empty, new object[0] );

		// classes
		for (int a = 0; a < Classes.Length; ++a)
			Classes[a].BackgroundSelected.enabled = false;

		// The same index a is used for Classes, m_classes and ClassDescriptionUI, so the two lists
		// need at least as many entries as Classes.
		for (int a = 0; a < Classes.Length; ++a)
		{
			Classes[a].Display.sprite = HeroInformations.Instance.GetDefaultSprite(m_classes[a]);
			ClassDescriptionUI[a].Initialize(HeroInformations.Instance.Heroes[m_classes[a]]);
		}

		// achievements
		int index = 0;
		// Achievements map in order onto AchievementsUI rows, so there must be at least as many
		// rows as achievements.
		foreach (var achievement in infos.Achievements)
		{
			AchievementsUI[index].SetPrepareScene(this);
			AchievementsUI[index].Initialize(achievement, index);
			++index;
		}
		SetBackground();

        if (m_isTutorial)
        {
            StartCoroutine(PlayTutorial());
        }
	}

	public void SetBackground()
	{
		// The background index comes from the first world, as Worlds[0]*2-2: world 1 gives entry
		// 0, world 3 gives entry 4.
		GameObject envBackground = Resources.Load("Environments/" + AdventureManager.Instance.ChapterBackground[m_adventureInfo.Worlds[0] * 2 - 2]) as GameObject;
		envBackground = Instantiate(envBackground);
		envBackground.transform.localScale = Vector3.one * 5f;
	}

	public IEnumerator PlayTutorial()
	{
		// LOCK
		ReturnButton.interactable = false;
		NextButton.interactable = false;
		GraphicsTool.DarkenUI(ReturnButton.gameObject);

		// 1st TEXT
		TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_TEAM_00" ), GuardExpression.Pointing, true );
		Highlight highlightGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.HighlightWide).GetComponent<Highlight>();
		highlightGo.transform.SetParent(RootCanvas, false);
		highlightGo.transform.position = BackgroundClass.position;
        RectTransform hightlightRect = highlightGo.GetComponent<RectTransform>();
        hightlightRect.localPosition = hightlightRect.localPosition + new Vector3(0f, -20f, 0f);
		yield return TutorialManager.WaitEndOfMessage(1f);
		highlightGo.Kill();

		// STEP 1
		TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_TEAM_01" ), GuardExpression.Pointing, false );
		highlightGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.HighlightSmall).GetComponent<Highlight>();
		highlightGo.transform.SetParent(RootCanvas, false);
		highlightGo.transform.position = HealerSprite.position;
        RectTransform hightlightPos = highlightGo.GetComponent<RectTransform>();
        hightlightPos.localPosition = hightlightPos.localPosition + new Vector3(-2.7f, 10.5f, 0f);
		GameObject handTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
		handTuto.transform.SetParent(RootCanvas, false);
		handTuto.transform.SetAsLastSibling();
		handTuto.transform.position = HealerSprite.position + new Vector3(-1f, -25f, 0f);

		m_clickTutorial = false;

		// Loops every frame until the message has finished and the player has clicked the
		// highlighted portrait.
		do
		{
			yield return new WaitForEndOfFrame();
		}
		while (TutorialManager.IsWaitingMessage() || m_clickTutorial != true);
		Destroy(handTuto);
		highlightGo.Kill();

		// TEXT 2
		TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_TEAM_02" ), GuardExpression.Happy, true );
		highlightGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.HighlightWide).GetComponent<Highlight>();
		highlightGo.transform.SetParent(RootCanvas, false);
		highlightGo.transform.position = BackgroundClass.position;
        RectTransform hightlightSize = highlightGo.GetComponent<RectTransform>();
        hightlightSize.localPosition = hightlightSize.localPosition + new Vector3(0f, -67.5f, 0f);
        highlightGo.GetComponent<RectTransform>().sizeDelta = new Vector2(480f, 512f);
        yield return TutorialManager.WaitEndOfMessage();
		highlightGo.Kill();
		TutorialManager.HideTutoMessage();
		m_isTutorial = false;
		NextButton.interactable = true;
	}

	public void ShowClassInformation( int index )
	{
		if (m_inAnim)
			return;
		// During the tutorial, only portrait index 2 is accepted, and only once.
		if (m_isTutorial && (index != 2 || m_clickTutorial == true))
				return;
		if (m_isTutorial)
			m_clickTutorial = true;
		
		for (int a = 0; a < Classes.Length; ++a)
			Classes[a].BackgroundSelected.enabled = index == a;

		const float animLength = 0.3f;
		StartCoroutine(ShowInfoRoutine(index, animLength));
	}

	private IEnumerator ShowInfoRoutine( int index, float animLenght )
	{
		m_inAnim = true;

		// If a panel is open, it slides down first, and the new one waits for that animation to
		// end.
		if (HideClassInformation( m_currentDescriptionIndex, animLenght ))
			yield return new WaitForSeconds(animLenght);

		// Clicking the portrait of the open panel closes it. With panel 1 open, clicking 1 hides
		// it and resets the index to -1; clicking 2 instead hides 1, then shows 2.
		if (index >= 0 && index < ClassDescriptionUI.Count && m_currentDescriptionIndex != index)
		{

			// Moved to last sibling so the panel draws above the others.
			ClassDescriptionUI[index].transform.SetAsLastSibling();
			LeanTween.moveY(ClassDescriptionUI[index].GetComponent<RectTransform>(), m_showY, animLenght).setEaseOutCubic();
			m_currentDescriptionIndex = index;
			yield return new WaitForSeconds(animLenght);
		}
		else
			m_currentDescriptionIndex = -1;

		m_inAnim = false;
	}

	/// <summary>
	/// Returns whether a panel was open, so ShowInfoRoutine knows whether to wait for the
	/// slide-down.
	/// </summary>
	public bool HideClassInformation( int index, float animLenght )
	{
		if (m_currentDescriptionIndex < 0 || m_currentDescriptionIndex >= ClassDescriptionUI.Count)
			return false;
		LeanTween.moveY(ClassDescriptionUI[index].GetComponent<RectTransform>(), m_hideY, animLenght).setEaseInSine();
		Classes[index].BackgroundSelected.enabled = false;
		return true;
	}

	public void StartAdventure()
	{
		// Takes the back action off BackbtnManager before the scene changes.
		BackbtnManager.Instance.DePopBackAction();
        GameTools.LoadScene("TeamBuildingLeader");
    }
	
	public void OnClickBack()
	{
		BackbtnManager.Instance.OnBack();
	}

	public void ApplyBack()
	{
		// The daily challenge came from the TeamBuilding flow, so back returns there; other
		// adventures return to ChooseAdventure.
		if (m_adventureInfo != null && m_adventureInfo.DailyChallenge)
            GameTools.LoadScene("TeamBuilding");
        else
            GameTools.LoadScene("ChooseAdventure");
    }
}
