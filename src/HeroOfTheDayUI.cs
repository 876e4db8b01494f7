using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's hero of the day: a gold leader the player does not have, on sale until TextTimer
/// runs out.
/// </summary>
public class HeroOfTheDayUI : MonoBehaviour
{
	public TextMeshProUGUI TextTimer;
	public TextMeshProUGUI TextName;
	public TextMeshProUGUI TextClass;
	public TextMeshProUGUI TextRarity;
	public TextMeshProUGUI TextLife;
	public TextMeshProUGUI TextAttack;
	public TextMeshProUGUI TextSpellName;
	public Image ImageLeader;

	/// <summary>
	/// A negative type means no leader is left to offer, and the offer is hidden.
	/// </summary>
	public void Initialize(int leaderType)
	{
		if (leaderType < 0)
		{
			gameObject.SetActive(false);
			return;
		}

		LeaderData data = LeaderInformations.Instance.GetLeaderFromType(leaderType);

		GameTools.SetLeaderImage(ImageLeader, leaderType);
		TranslationBase.SetTextAlreadyTranslated(TextName, data.Name);
		TranslationBase.SetTextAlreadyTranslated(TextClass, HeroesTranslation.GetClassName(data.Class));
		TranslationBase.SetText(TextRarity, string.Format("CLASS_RARITY_{0}", (int)data.Rarity));
		TranslationBase.SetTextAlreadyTranslated(TextLife, data.LifeMax.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextAttack, data.Attack.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextSpellName, HeroesTranslation.GetLeaderSpellName(data.Class, data.Capacity));
	}
}
