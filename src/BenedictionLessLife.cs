/// <summary>
/// Blessing that, at each fight start, force-damages every current enemy by a quarter of its max
/// life, e.g. 50 for LifeMax 200.
/// </summary>
public class BenedictionLessLife : EventSpecialEffect
{
	public BenedictionLessLife()
	{ }

	public override bool IsBenediction()
	{
		return true;
	}

	public override void StartFight()
	{
		foreach (var enemy in MainGameplay.Instance.Enemies)
		{
			float minLife = enemy.LifeMax;
			enemy.ForceDamage(minLife * 0.25f);
		}
	}
}
