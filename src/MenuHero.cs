/*
 * Sets up a menu hero for one class: it resets the scale, applies the class's default and idle
 * sprites, initializes the flag with class and rarity, and recolors the hero by leader type.
 */
using UnityEngine;

public class MenuHero : MonoBehaviour
{
	public SpriteAnimation SpriteAnimation;
	public SpriteRenderer SpriteRenderer;
	public LeaderFlagView FlagView;
	public ColorSwapSprite ColoSwap;


	public void Initialize(LeaderInstance leader, HeroClass heroClass, LeaderRarity rarity)
	{
		transform.localScale = Vector3.one;
		SpriteRenderer.sprite = HeroInformations.Instance.GetDefaultSprite(heroClass);
		SpriteAnimation.Sprites = HeroInformations.Instance.GetIdleSprite(heroClass).ToArray();
		FlagView.Initialize(heroClass, rarity);
		ColoSwap.ColorsToReplace = GameTools.GetColorsFromLeaderType(leader.LeaderType);
	}
}
