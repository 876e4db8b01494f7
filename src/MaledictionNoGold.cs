/// <summary>
/// Curse that sets the shared no-gold flag on start and clears it on stop.
/// </summary>
public class MaledictionNoGold : EventSpecialEffect
{
	public MaledictionNoGold()
	{ }

	public override bool IsBenediction()
	{
		return false;
	}

	public override void InitializeEffect()
	{
		MainGameplay.Instance.NoGold = true;
	}

	public override void StopEffect()
	{
		MainGameplay .Instance .NoGold = false;
	}
}
