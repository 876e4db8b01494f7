/*
 * Plays the reveal sequence for one summoned leader. Initialize fills every label and
 * rarity-indexed sprite, then starts a coroutine that shows the rarity text, swaps in the leader
 * panel, plays the new-leader music and fades the groups in. A tap while the sequence runs calls
 * Skip, which stops that coroutine and jumps straight to the final state. m_TrumpetWerePlayed
 * keeps the music from starting twice across the coroutine and Skip. For a duplicate leader, both
 * paths end by showing a confirmation panel with the XP the duplicate is worth.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderLootCanvas : MonoBehaviour
{

	public GameObject LeaderInfoPanel;
	public GameObject Root;
	public GameObject RareSpell;
	public GameObject LootEffect;
	/// <summary>
	/// One entry per rarity; SetLeaderInfo keeps only the entry whose index equals the rarity cast
	/// to int active.
	/// </summary>
	public GameObject[] TrumpetsParents;
	public TextMeshProUGUI TextLife;
	public TextMeshProUGUI TextAttack;
	public TextMeshProUGUI TextClass;
	public TextMeshProUGUI TextName;
	public TextMeshProUGUI RareSpellName;
	public TextMeshProUGUI RareSpellDescription;
	public TextMeshProUGUI TextRarity;
	public CanvasGroup TextRarityAlpha;
	public Image ImageFlag;
	public Image ImageFlagClass;
	public Image ImageLeaderLoot;
	public Image ImageLeader;
	public Image BackgroundFrame;
	public Image Socle;
	public SpriteAnimation ImageLeaderAnim;
	public SpriteAnimation LeaderAnim;
	/// <summary>
	/// These arrays and RarityColors are indexed by (int)m_rarity, so each needs an entry for every
	/// rarity a leader can have.
	/// </summary>
	public Sprite[] RaritySpritesFlag;
	public Sprite[] RaritySpritesFrame;
	public Sprite[] RaritySpritesTrumpet;
	public Sprite[] RaritySpritesSocle;
	public Color[] RarityColors;

	[Header("Anim")]
	[Space(5)]
	public CanvasGroup GroupLeader;
	public CanvasGroup GroupLeaderInfo;
	public CanvasGroup GroupeContinue;
	public Transform ParticlesShine;

	private bool m_isDuplicate;
	/// <summary>
	/// True only while LootBoxAnimation is running its timed part; Update ignores taps otherwise.
	/// </summary>
	private bool m_canSkip;

	/// <summary>
	/// Set just before the new-leader music starts, so Skip starts the music only if the coroutine
	/// has not already done so.
	/// </summary>
	private bool m_TrumpetWerePlayed = false;
	private LeaderRarity m_rarity;
	private LeaderInstance m_leader;
	/// <summary>
	/// Handle to the running LootBoxAnimation, kept so Skip can stop it.
	/// </summary>
	private Coroutine m_leaderRoutine;

	public void Initialize(LeaderInstance leader, bool duplicate)
	{
		m_isDuplicate = duplicate;
		m_leader = leader;

		// The rarity must be stored before SetLeaderInfo and LootBoxAnimation run, because both
		// index arrays with it.
		m_rarity = LeaderInformations.Instance.GetRarity(leader);

		GameTools.SetLeaderImage(ImageLeaderLoot, leader);

		// ToArray gives the animator its own array of the class's idle sprites.
		LeaderAnim.Sprites = HeroInformations.Instance.GetIdleSprite(leader.HeroClass).ToArray();
		LeaderAnim.enabled = true;

		SetLeaderInfo(leader);

		m_leaderRoutine = StartCoroutine(LootBoxAnimation(leader));
	}

	/// <summary>
	/// Fills the final panel's texts and sprites up front, so Skip can show the panel at any moment
	/// without setting anything else.
	/// </summary>
	private void SetLeaderInfo(LeaderInstance leader)
	{
		ImageFlag.sprite = RaritySpritesFlag[(int)m_rarity];

		TranslationBase.SetTextAlreadyTranslated(TextLife, leader.LifeMax.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextAttack, leader.Attack.ToString());

		TranslationBase.SetTextAlreadyTranslated(TextClass, HeroesTranslation.GetClassName(leader.HeroClass));
		TranslationBase.SetTextAlreadyTranslated(TextName, leader.Name);
		TranslationBase.SetTextAlreadyTranslated(RareSpellDescription, HeroesTranslation.GetLeaderSpellDesc(leader.HeroClass, leader.LeaderCapacity));
		TranslationBase.SetTextAlreadyTranslated(RareSpellName, HeroesTranslation.GetLeaderSpellName(leader.HeroClass, leader.LeaderCapacity));

		Socle.sprite = RaritySpritesSocle[(int)m_rarity];
		BackgroundFrame.sprite = RaritySpritesFrame[(int)m_rarity];
		ImageFlagClass.sprite = MainMenuScene.Instance.Datas.GetClassIcon(leader.HeroClass);

		// For example, rarity 2 activates TrumpetsParents[2] and hides every other entry.
		for (int i = 0; i < TrumpetsParents.Length; i++)
		{
			TrumpetsParents[i].SetActive(i == (int)m_rarity);
		}

		GameTools.SetLeaderImage(ImageLeader, leader);

		ImageLeaderAnim.Sprites = HeroInformations.Instance.GetIdleSprite(leader.HeroClass).ToArray();
	}

	/// <summary>
	/// Timeline: wait 0.7 s, grow the rarity text over 0.3 s, hold, fade it over 0.2 s, reveal the
	/// panel about 2.5 s in, then fade in the leader, its info and the continue prompt over roughly
	/// 0.8 s more.
	/// </summary>
	private IEnumerator LootBoxAnimation(LeaderInstance leader)
	{
		m_canSkip = true;

		m_TrumpetWerePlayed = false;
		TextRarity.color = RarityColors[(int)m_rarity];

		// The translation key is built from the rarity number, e.g. rarity 1 gives
		// "CLASS_RARITY_1".
		TranslationBase.SetText(TextRarity, string.Format("CLASS_RARITY_{0}", (int)m_rarity));

		LeaderInfoPanel.SetActive(false);

		yield return new WaitForSeconds(0.7f);

		LeanTween.scale(TextRarity.gameObject, Vector3.one, 0.3f).setEaseInCirc();

		yield return new WaitForSeconds(1.5f);

		LeanTween.alphaCanvas(TextRarityAlpha, 0, 0.2f);

		yield return new WaitForSeconds(0.3f);

		LeaderInfoPanel.SetActive(true);
		m_TrumpetWerePlayed = true;

		SoundsManager.PlayMusic(MusicListManager.Instance.MusicNewLeader, false, false, true);


		Root.SetActive(true);

		// All three groups start transparent so the tweens below fade them in from zero.
		GroupLeader.alpha = 0;
		GroupLeaderInfo.alpha = 0;
		GroupeContinue.alpha = 0;

		StartCoroutine(SparkleAnim());

		ImageLeaderLoot.CrossFadeAlpha(0, 0.2f, false);

		LeanTween.alphaCanvas(GroupLeader, 1f, 0.2f).setEaseOutSine();
		// The scale is set to 2 right after the fade starts and then shrinks to 1 over 0.2 s, so
		// the leader zooms in while it appears.
		GroupLeader.transform.localScale = new Vector3(2f, 2f, 2f);
		LeanTween
			.scale(GroupLeader.gameObject, Vector3.one, 0.2f).setEaseInSine();

		yield return new WaitForSeconds(0.4f);

		LeanTween.alphaCanvas(GroupLeaderInfo, 1f, 0.3f);

		// The info group jumps 10 units above its resting y with a zero-length tween, then slides
		// back to that y over 0.4 s.
		float _localPositionLeaderInfos = GroupLeaderInfo.transform.localPosition.y;

		LeanTween.moveLocalY(GroupLeaderInfo.gameObject, _localPositionLeaderInfos + 10f, 0f);

		LeanTween
			.moveLocalY(GroupLeaderInfo.gameObject, _localPositionLeaderInfos, 0.4f).setEaseOutSine();

		yield return new WaitForSeconds(0.4f);

		LeanTween.alphaCanvas(GroupeContinue, 1f, 0.25f).setEaseOutSine();

		// Skipping ends here because everything is now visible; the duplicate panel below must not
		// be shown a second time by Skip.
		m_canSkip = false;

		if (m_isDuplicate)
		{
			MainMenuScene.ShowConfirmationPanel(string.Format(TranslationBase.Instance.GetTranslationFor("LEADER_DELETE"), GetLeaderDuplicateXP(leader)))
				;
		}
	}

	/// <summary>
	/// Moves the particle parent down 200 units over 20 s, collects the children's Image components
	/// one per frame, then fades them out in random order. Each pick is removed from the list, so
	/// every sparkle fades exactly once, 0.1 s apart, each fade taking 0.5 s.
	/// </summary>
	private IEnumerator SparkleAnim()
	{

		LeanTween.moveLocalY(ParticlesShine.gameObject, ParticlesShine.localPosition.y - 200f, 20f);

		List<Image> sparkles = new List<Image>();
		for (int i = 0; i < ParticlesShine.childCount; i++)
		{
			sparkles.Add(ParticlesShine.GetChild(i).GetComponent<Image>());
			yield return new WaitForEndOfFrame();
		}

		while (sparkles.Count > 0)
		{
			int i = Random.Range(0, sparkles.Count);
			sparkles[i].CrossFadeAlpha(0, 0.5f, false);
			sparkles.RemoveAt(i);
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// XP matching the leader's rarity; any rarity other than the three listed gives 0. This is the
	/// same gain ShopCanvas.DuplicateBehavior computes before splitting it among leaders.
	/// </summary>
	private int GetLeaderDuplicateXP(LeaderInstance leader)
	{
		int XP = 0;
		LeaderData leaderData = LeaderInformations.Instance.GetLeaderFromType(leader.LeaderType);
		if (leaderData.Rarity == LeaderRarity.Rarity1)
			XP += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenBronze;
		else if (leaderData.Rarity == LeaderRarity.Rarity2)
			XP += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenSilver;
		else if (leaderData.Rarity == LeaderRarity.Rarity3)
			XP += MainMenuScene.Instance.Datas.LeaderRemovedXPGivenGold;

		return XP;
	}

	/// <summary>
	/// Polls the first screen touch each frame while skipping is allowed.
	/// </summary>
	private void Update()
	{
		if (m_canSkip)
		{
			if (InputsManager.Instance.InputScreen0.OnDown)
			{
				Skip();
			}
		}
	}

	/// <summary>
	/// Skip can happen at any point before the coroutine reaches the end of its timed part, so it
	/// forces every element to its end state rather than relying on what has already run.
	/// </summary>
	private void Skip()
	{
		if (m_leaderRoutine != null)
			StopCoroutine(m_leaderRoutine);
		LeaderAnim.enabled = true;
		LeaderInfoPanel.SetActive(true);
		LootEffect.SetActive(false);
		ImageLeaderLoot.gameObject.SetActive(false);
		TextRarity.gameObject.SetActive(false);
		Root.SetActive(true);

		GroupLeader.alpha = 1;
		GroupLeaderInfo.alpha = 1;
		GroupeContinue.alpha = 1;

		// If the coroutine was stopped before reaching the music, it is started here instead.
		if (m_TrumpetWerePlayed == false)
		{
			m_TrumpetWerePlayed = true;
			SoundsManager.PlayMusic(MusicListManager.Instance.MusicNewLeader, false, false, true);
		}




		StartCoroutine(SparkleAnim());

		if (m_isDuplicate)
		{
			MainMenuScene.ShowConfirmationPanel(string.Format(TranslationBase.Instance.GetTranslationFor("LEADER_DELETE"), GetLeaderDuplicateXP(m_leader)))
				;
		}

		// Cleared so a second tap does nothing.
		m_canSkip = false;
	}

	/// <summary>
	/// Destroying the object also ends any coroutine this component still has running.
	/// </summary>
	public void Close()
	{
		Destroy(gameObject);
	}
}
