using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leader of the team on the game over screen: its picture, level, stats and XP bar, dropped in
/// from above, with a flourish when it levels up.
/// </summary>
public class LeaderXPUpgradeUI : MonoBehaviour
{
	public Image ImageLeader;
	public Image ImageXP;
	public TextMeshProUGUI TextName;
	public TextMeshProUGUI TextLevel;
	public TextMeshProUGUI TextLife;
	public TextMeshProUGUI TextAttack;
	public TextMeshProUGUI TextXP;
	public GameObject LevelUpEffect;
	public float FallHeight = 60f;
	public float FallTime = 0.25f;

	public void Initialize(LeaderInstance leader)
	{
		GameTools.SetLeaderImage(ImageLeader, leader);
		TranslationBase.SetTextAlreadyTranslated(TextName, leader.Name);
		TranslationBase.SetTextAlreadyTranslated(TextLevel, leader.Level.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextLife, leader.LifeMax.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextAttack, leader.Attack.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextXP, leader.XP.ToString());
		LevelUpEffect.SetActive(false);
	}

	public IEnumerator FallAnim()
	{
		float y = transform.localPosition.y;
		transform.SetLocalY(y + FallHeight);
		LeanTween.moveLocalY(gameObject, y, FallTime).setEaseOutBounce();
		yield return new WaitForSeconds(FallTime);
	}

	public void LevelUpVisual()
	{
		LevelUpEffect.SetActive(true);
		TextLevel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		LeanTween.scale(TextLevel.gameObject, Vector3.one, 0.3f).setEaseOutBounce();
	}
}
