/*
 * Shows one achievement row: a description with its /value and /class placeholders filled in, a
 * progress bar sprite with a label, a reward line and a star. When OnAwake is set, OnEnable finds
 * the achievement at position Index in the current adventure and calls Initialize itself.
 * Otherwise a caller calls Initialize directly. In the preparation scene, SetPrepareScene must run
 * first so the sprite properties can find sprites while MainGameplay.Instance is null. Initialize
 * records a just-completed state in m_onCompleteAnim, and StartAnimCrown and StartAnimWhite only
 * start their coroutines when it is set.
 */
using static com.pelnerix.dts.GlobalSave;
using static com.pelnerix.dts.GlobalSave.Types;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDescriptionUI : MonoBehaviour
{
	public TextMeshProUGUI Description;

	public GameObject StarFilled;

	public Image ProgressBar;

	public TextMeshProUGUI ProgressText;

	public TextMeshProUGUI Reward;

	public bool OnAwake;

	public int Index;

	public CanvasGroup CanvasGroupWhite;

	public CanvasGroup CanvasGroupPanel;

	public Image Background;

	public Sprite CompletedBackground;

	private PrepareAdventureScene m_prepareAdventureScene;

	private bool m_onCompleteAnim;

	public bool JustComplete
	{
		get
		{
			return m_onCompleteAnim;
		}
	}

	/// <summary>
	/// These sprites come from the gameplay data when MainGameplay.Instance exists, otherwise from
	/// the scene given to SetPrepareScene, and are null if neither is present. The bar index clamp
	/// in Initialize needs at least two sprites to give a valid index.
	/// </summary>
	public Sprite[] ProgressBarSprites
	{
		get
		{
			if (MainGameplay.Instance != null)
			{
				return MainGameplay.Instance.Datas.ProgressBarSprites;
			}
			if (m_prepareAdventureScene != null)
			{
				return m_prepareAdventureScene.ProgressBarSprites;
			}
			return null;
		}
	}

	public Sprite ProgressBarFailedSprite
	{
		get
		{
			if (MainGameplay.Instance != null)
			{
				return MainGameplay.Instance.Datas.ProgressBarFailedSprite;
			}
			if (m_prepareAdventureScene != null)
			{
				return m_prepareAdventureScene.ProgressBarFailedSprite;
			}
			return null;
		}
	}

	public Sprite ProgressBarDoneSprite
	{
		get
		{
			if (MainGameplay.Instance != null)
			{
				return MainGameplay.Instance.Datas.ProgressBarDoneSprite;
			}
			if (m_prepareAdventureScene != null)
			{
				return m_prepareAdventureScene.ProgressBarDoneSprite;
			}
			return null;
		}
	}

	/// <summary>
	/// Only runs for rows flagged OnAwake. With no current adventure the row hides itself. The loop
	/// counts positions because the achievements are enumerated, not indexed, and if Index is past
	/// the end, Initialize is never called.
	/// </summary>
	private void OnEnable()
	{
		if (!OnAwake)
		{
			return;
		}
		int position = 0;
		if (AdventureManager.Instance == null || AdventureManager.Instance.CurrentAdventure == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		foreach (AchievementInstance achievement in AdventureManager.Instance.CurrentAdventure.Achievements)
		{
			if (position == Index)
			{
				Initialize(achievement, Index);
				break;
			}
			position++;
		}
	}

	public void Initialize(AchievementInstance achievement, int index)
	{
		bool completed = false;
		bool failed = false;
		StarFilled.SetActive(false);
		// Done and JustDone both count as completed. JustDone leaves the star hidden and sets
		// m_onCompleteAnim so that StartAnimCrown can reveal it later. Done shows the star at
		// once.
		if (AchievementsManager.Instance.GetAchievementCompletion(index) == AchievementCompletion.Done || AchievementsManager.Instance.GetAchievementCompletion(index) == AchievementCompletion.JustDone)
		{
			completed = true;
			// Rows that are not OnAwake swap the background only when both references are
			// assigned. OnAwake rows swap it only in the Done branch below, without that check.
			if (!OnAwake && Background != null && CompletedBackground != null)
			{
				Background.sprite = CompletedBackground;
			}
			if (AchievementsManager.Instance.GetAchievementCompletion(index) == AchievementCompletion.JustDone)
			{
				m_onCompleteAnim = true;
			}
			else
			{
				StarFilled.SetActive(true);
				if (OnAwake)
				{
					Background.sprite = CompletedBackground;
				}
			}
		}
		else if (MainGameplay.Instance != null && AchievementsManager.Instance.GetAchievementCompletion(index) == AchievementCompletion.Fail)
		{
			failed = true;
		}
		SetDescriptionText(achievement);
		if (completed)
		{
			ProgressBar.sprite = ProgressBarDoneSprite;
			TranslationBase.SetText(ProgressText, "ACV_COMPLETE");
		}
		else if (achievement.Value == 0)
		{
			if (failed)
			{
				TranslationBase.SetText(ProgressText, "ACV_FAILED");
				ProgressBar.sprite = ProgressBarFailedSprite;
			}
			else
			{
				ProgressBar.sprite = ProgressBarSprites[0];
				TranslationBase.SetText(ProgressText, "ACV_PENDING");
			}
		}
		else
		{
			// OnAwake rows read the temporary progress, and other rows read the stored progress.
			int progress = ((!OnAwake) ? AchievementsManager.Instance.ProgressTracker.GetAchievementProgress(achievement.Type) : AchievementsManager.Instance.ProgressTracker.GetAchievementTemporaryProgress(achievement.Type));
			TranslationBase.SetTextAlreadyTranslated(ProgressText, progress + " / " + achievement.Value);
			// Example: with 5 sprites, progress 3 and target 6, this gives 3*5/6 = 2.5, which
			// becomes index 2 in the cast below. The clamp to Length-2 keeps the last sprite back
			// for reached targets, which are set to it explicitly.
			float barIndex = (float)progress * ProgressBarSprites.Length / achievement.Value;
			barIndex = Mathf.Clamp(barIndex, 0f, ProgressBarSprites.Length - 2);
			// For less-than goals the bar is mirrored and shows the first sprite while progress
			// stays within the limit. Once progress goes over the limit, it shows the failed
			// sprite at normal scale.
			if (achievement.LessThanValue)
			{
				if (progress <= achievement.Value)
				{
					ProgressBar.transform.localScale = new Vector3(-1f, 1f, 1f);
					ProgressBar.sprite = ProgressBarSprites[0];
				}
				else
				{
					ProgressBar.transform.localScale = new Vector3(1f, 1f, 1f);
					ProgressBar.sprite = ProgressBarFailedSprite;
				}
			}
			else
			{
				if (progress >= achievement.Value)
				{
					barIndex = ProgressBarSprites.Length - 1;
				}
				ProgressBar.sprite = ProgressBarSprites[(int)barIndex];
			}
		}
		TranslationBase.SetText(Reward, achievement.Reward + " Gems");
	}

	/// <summary>
	/// Does nothing unless Initialize saw the JustDone state.
	/// </summary>
	public void StartAnimCrown()
	{
		if (!m_onCompleteAnim)
		{
			return;
		}
		StartCoroutine(AnimCrownRoutine());
	}

	public void StartAnimWhite()
	{
		if (!m_onCompleteAnim)
		{
			return;
		}
		StartCoroutine(ShakeToWhite());
	}

	/// <summary>
	/// Pops the star in from 2.5x scale and zero alpha to full size and opacity over 0.2s. After
	/// 0.1s it shakes the game-over canvas root.
	/// </summary>
	private IEnumerator AnimCrownRoutine()
	{
		StarFilled.SetActive(true);
		StarFilled.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
		StarFilled.GetComponent<CanvasGroup>().alpha = 0f;
		LeanTween.alphaCanvas(StarFilled.GetComponent<CanvasGroup>(), 1f, 0.2f).setEaseOutCubic();
		LeanTween.scale(StarFilled.gameObject, Vector3.one, 0.2f).setEaseOutCubic();
		yield return new WaitForSeconds(0.1f);
		BaseGameEvent.ShakeItemSmall(MainGameplayUI.Instance.CanvasGameOver.Root.transform, this);
	}

	/// <summary>
	/// Shakes the row and fades the white overlay in over 0.3s, then grows the row to 1.5x and
	/// shrinks it to zero. It is public so callers can yield on it, while StartAnimWhite only
	/// starts it when the row just completed.
	/// </summary>
	public IEnumerator ShakeToWhite()
	{
		BaseGameEvent.ShakeItemBig(base.transform, this);
		LeanTween.alphaCanvas(CanvasGroupWhite, 1f, 0.3f).setEaseInSine();
		yield return new WaitForSeconds(0.3f);
		LeanTween.scale(base.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.1f).setEaseOutSine();
		yield return new WaitForSeconds(0.1f);
		LeanTween.scale(base.gameObject, Vector3.zero, 0.2f).setEaseInSine();
		yield return new WaitForSeconds(0.15f);
	}

	public void FadeOut(float time)
	{
		LeanTween.alphaCanvas(CanvasGroupPanel, 0f, time).setEaseInSine();
	}

	/// <summary>
	/// Looks up the description by achievement type and translates it. It replaces /value with the
	/// target value and /class with the translated class name, then sets the result as
	/// already-translated text.
	/// </summary>
	public void SetDescriptionText(AchievementInstance achievement)
	{
		AchievementDescription achievement2 = AchievementsManager.Instance.GetAchievement(achievement.Type);
		Description.text = TranslationBase.Instance.GetTranslationFor(achievement2.Text);
		if (Description.text.Contains("/value"))
		{
			Description.text = Description.text.Replace("/value", achievement.Value.ToString());
		}
		if (Description.text.Contains("/class"))
		{
			Description.text = Description.text.Replace("/class", HeroesTranslation.GetClassName(achievement.Class));
		}
		TranslationBase.SetTextAlreadyTranslated(Description, Description.text);
	}

	public void SetPrepareScene(PrepareAdventureScene scene)
	{
		m_prepareAdventureScene = scene;
	}
}
