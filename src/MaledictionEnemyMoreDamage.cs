/// <summary>
/// Curse that sets the shared enemy damage multiplier to EffectPercent on start, replacing the
/// current value, and resets it to 1 on stop.
/// </summary>
public class MaledictionEnemyMoreDamage : EventSpecialEffect
{
	public float EffectPercent = 2;

	public MaledictionEnemyMoreDamage(float value)
	{
		EffectPercent = value;
	}

	public override bool IsBenediction()
	{
		return false;
	}

	public override void InitializeEffect()
	{
		MainGameplay.Instance.EnemyDamageMultiplier = EffectPercent;
	}

	public override void StopEffect()
	{
		MainGameplay.Instance.EnemyDamageMultiplier = 1;
	}
}
