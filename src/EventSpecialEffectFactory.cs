/// <summary>
/// Collection of methods to return one or more effect with specified fonction
/// </summary>
internal class EventSpecialEffectFactory
{

	/// <summary>
	/// Return an random curse
	/// </summary>
	/// <returns></returns>
	public static EventSpecialEffect GetRandomMalediction()
	{
		// The int form of Range excludes 5, so IDs 0 to 4 map to the five curses below;
		// MaledictionHideLifeBar and MaledictionRandomDamage are never drawn here.
		int specialEffectID = UnityEngine.Random.Range(0, 5);
		EventSpecialEffectType type = EventSpecialEffectType.None;
		if (specialEffectID == 0)
			type = EventSpecialEffectType.MaledictionEnemyMoreDamage;
		else if (specialEffectID == 1)
			type = EventSpecialEffectType.MaledictionNoGold;
		else if (specialEffectID == 2)
			type = EventSpecialEffectType.MaledictionStartLoseLife;
		else if (specialEffectID == 3)
			type = EventSpecialEffectType.MaledictionNoMana;
		else if (specialEffectID == 4)
			type = EventSpecialEffectType.MaledictionNoPotion;

		return GetEventSpecialEffect(type);
	}

	/// <summary>
	/// Return an random benediction
	/// </summary>
	/// <returns></returns>
	public static EventSpecialEffect GetRandomBenediction()
	{
		// IDs 0 to 5 cover all six blessings, each with a one-in-six chance.
		int specialEffectID = UnityEngine.Random.Range(0, 6);
		EventSpecialEffectType type = EventSpecialEffectType.None;
		if (specialEffectID == 0)
			type = EventSpecialEffectType.BenedictionHealInGame;
		else if (specialEffectID == 1)
			type = EventSpecialEffectType.BenedictionLessLife;
		else if (specialEffectID == 2)
			type = EventSpecialEffectType.BenedictionMoreGold;
		else if (specialEffectID == 3)
			type = EventSpecialEffectType.BenedictionShieldInFight;
		else if (specialEffectID == 4)
			type = EventSpecialEffectType.BenedictionSpellReady;
		else if (specialEffectID == 5)
			type = EventSpecialEffectType.BenedictionDoublePotion;

		return GetEventSpecialEffect(type);

	}

	/// <summary>
	/// Builds a fresh instance for the given type and records the type on it through
	/// SetEventSpecialEffect. Each call returns a new object, so per-effect state such as timers or
	/// RemainingFight is never shared between effects.
	/// </summary>
	public static EventSpecialEffect GetEventSpecialEffect(EventSpecialEffectType specialEffect)
	{
		EventSpecialEffect specialEffectPrefab = null;
		switch (specialEffect)
		{
			case EventSpecialEffectType.BenedictionHealInGame:
				specialEffectPrefab = new BenedictionHealInGame();
				break;
			case EventSpecialEffectType.BenedictionLessLife:
				specialEffectPrefab = new BenedictionLessLife();
				break;
			case EventSpecialEffectType.BenedictionMoreGold:
				specialEffectPrefab = new BenedictionMoreGold();
				break;
			case EventSpecialEffectType.BenedictionShieldInFight:
				specialEffectPrefab = new BenedictionShieldInFight();
				break;
			case EventSpecialEffectType.MaledictionEnemyMoreDamage:
				// This curse is built with multiplier 2, which its InitializeEffect writes to the
				// shared enemy damage multiplier.
				specialEffectPrefab = new MaledictionEnemyMoreDamage(2f);
				break;
			case EventSpecialEffectType.MaledictionHideLifeBar:
				specialEffectPrefab = new MaledictionHideLifebar();
				break;
			case EventSpecialEffectType.MaledictionNoGold:
				specialEffectPrefab = new MaledictionNoGold();
				break;
			case EventSpecialEffectType.MaledictionRandomDamage:
				specialEffectPrefab = new MaledictionRandomDamage();
				break;
			case EventSpecialEffectType.MaledictionStartLoseLife:
				specialEffectPrefab = new MaledictionStartLoseLife();
				break;
			case EventSpecialEffectType.BenedictionSpellReady:
				specialEffectPrefab = new BenedictionSpellReady();
				break;
			case EventSpecialEffectType.MaledictionNoMana:
				specialEffectPrefab = new MaledictionNoMana();
				break;
			case EventSpecialEffectType.MaledictionNoPotion:
				specialEffectPrefab = new MaledictionNoPotion();
				break;
			case EventSpecialEffectType.BenedictionDoublePotion:
				specialEffectPrefab = new BenedictionDoublePotion();
				break;
			// Every type the two random pickers above can return has a case in this switch.
			default:
				break;
		}

		// The type is stamped after construction because none of the constructors take it.
		specialEffectPrefab.SetEventSpecialEffect(specialEffect);

		return specialEffectPrefab;
	}


}
