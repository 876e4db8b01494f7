/// <summary>
/// Blessing that sets the shared potion count to two while active and back to one when stopped.
/// </summary>
public class BenedictionDoublePotion : EventSpecialEffect
{

	public BenedictionDoublePotion()
	{ }

	public override bool IsBenediction()
	{
		return true;
	}

	public override void InitializeEffect()
	{
		MainGameplay.Instance.PotionCount = 2;
	}

	public override void StopEffect()
	{
		MainGameplay.Instance.PotionCount = 1;
	}
}
