/*
 * Fills the leader panel from one LeaderInstance through Initialize, which keeps no state, so
 * calling it again with another leader overwrites every field. Most values are written as already
 * translated; only rarity goes through a translation key, and it is read from
 * LeaderInformations.Instance by the leader's type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The details of one leader: picture, name, class, rarity, level, stats, XP and spell.
/// </summary>
public class LeaderInformationsUI : MonoBehaviour
{
	public Image ImageLeader;
	public TextMeshProUGUI TextName;
	public TextMeshProUGUI TextClass;
	public TextMeshProUGUI TextRarity;
	public TextMeshProUGUI TextLevel;
	public TextMeshProUGUI TextLife;
	public TextMeshProUGUI TextAttack;
	public TextMeshProUGUI TextXP;
	public TextMeshProUGUI TextSpellName;
	public TextMeshProUGUI TextSpellDescription;

	public void Initialize(LeaderInstance leader)
	{
		GameTools.SetLeaderImage(ImageLeader, leader);
		TranslationBase.SetTextAlreadyTranslated(TextName, leader.Name);
		TranslationBase.SetTextAlreadyTranslated(TextClass, HeroesTranslation.GetClassName(leader.HeroClass));
		// The key is CLASS_RARITY_ followed by the rarity's integer value, and SetText translates
		// it.
		TranslationBase.SetText(TextRarity, string.Format("CLASS_RARITY_{0}", (int)LeaderInformations.Instance.GetRarity(leader)));
		TranslationBase.SetTextAlreadyTranslated(TextLevel, leader.Level.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextLife, leader.LifeMax.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextAttack, leader.Attack.ToString());
		TranslationBase.SetTextAlreadyTranslated(TextXP, leader.XP.ToString());
		// Spell name and description are looked up by class and capacity together.
		TranslationBase.SetTextAlreadyTranslated(TextSpellName, HeroesTranslation.GetLeaderSpellName(leader.HeroClass, leader.LeaderCapacity));
		TranslationBase.SetTextAlreadyTranslated(TextSpellDescription, HeroesTranslation.GetLeaderSpellDesc(leader.HeroClass, leader.LeaderCapacity));
	}
}
