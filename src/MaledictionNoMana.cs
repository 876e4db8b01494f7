/// <summary>
/// Curse that sets the shared no-mana-regeneration flag on start and clears it on stop.
/// </summary>
public class MaledictionNoMana : EventSpecialEffect
{

	public MaledictionNoMana()
	{ }

	public override bool IsBenediction()
	{
		return false;
	}

	public override void InitializeEffect()
	{
		MainGameplay.Instance.NoManaRegenCurse = true;
	}

	public override void StopEffect()
	{
		MainGameplay.Instance.NoManaRegenCurse = false;
	}
}
