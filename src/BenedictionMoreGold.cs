/// <summary>
/// Blessing that adds one to the shared gold multiplier on start and takes one away on stop, so the
/// pair cancels out.
/// </summary>
public class BenedictionMoreGold : EventSpecialEffect
{
	public BenedictionMoreGold()
	{ }

	public override bool IsBenediction()
	{
		return true;
	}

	public override void InitializeEffect()
	{
		MainGameplay.Instance.GoldMultiplier++;
	}

	public override void StopEffect()
	{
		MainGameplay.Instance.GoldMultiplier--;
	}
}
