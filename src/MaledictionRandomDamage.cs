/// <summary>
/// Curse type whose only override makes IsBenediction return false.
/// </summary>
public class MaledictionRandomDamage : EventSpecialEffect
{

	public MaledictionRandomDamage()
	{ }

	public override bool IsBenediction()
	{
		return false;
	}
}
