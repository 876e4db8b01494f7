/*
 * Fills a class card from ClassData: a range label, damage, max life, spell description, the class
 * name between tildes, and the portrait when an image is assigned. Every value is set as
 * already-translated text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClassDescriptionUI : MonoBehaviour
{
	public TextMeshProUGUI NameText;

	public Image ClassImage;

	public TextMeshProUGUI SpellText;

	public TextMeshProUGUI HealthText;

	public TextMeshProUGUI AttackText;

	public TextMeshProUGUI RangeText;

	public void Initialize(ClassData classData)
	{
		string text = string.Empty;
		// Range 0 uses the CLASS_RANGE_0 label, and any other value, including a negative one,
		// uses CLASS_RANGE_1.
		if (classData.Range == 0)
		{
			text += TranslationBase.Instance.GetTranslationFor("CLASS_RANGE_0");
		}
		else
		{
			text += TranslationBase.Instance.GetTranslationFor("CLASS_RANGE_1");
		}
		TranslationBase.SetTextAlreadyTranslated(RangeText, text);
		TranslationBase.SetTextAlreadyTranslated(AttackText, classData.Damage.ToString());
		TranslationBase.SetTextAlreadyTranslated(HealthText, classData.LifeMax.ToString());
		TranslationBase.SetTextAlreadyTranslated(SpellText, HeroesTranslation.GetSpellDesc(classData.HeroClass));
		TranslationBase.SetTextAlreadyTranslated(NameText, "~ " + HeroesTranslation.GetClassName(classData.HeroClass) + " ~");
		if (ClassImage != null)
		{
			ClassImage.sprite = HeroInformations.Instance.GetDefaultSprite(classData.HeroClass);
		}
	}
}
