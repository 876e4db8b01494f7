/// <summary>
/// Curse type whose only override makes IsBenediction return false.
/// </summary>
public class MaledictionHideLifebar : EventSpecialEffect
{
	public MaledictionHideLifebar()
	{ }

	public override bool IsBenediction()
	{
		return false;
	}
}
