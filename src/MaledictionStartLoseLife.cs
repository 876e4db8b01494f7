/*
 * Curse that, at each fight start, force-damages every unit of every player group by LifeLostPct
 * percent of its max life, rounded down.
 */
using UnityEngine;

public class MaledictionStartLoseLife : EventSpecialEffect
{
	public float LifeLostPct = 25;

	public MaledictionStartLoseLife()
	{ }

	public override bool IsBenediction()
	{
		return false;
	}

	public override void StartFight()
	{
		foreach (var group in MainGameplay.Instance.PlayerGroups)
		{
			foreach (var unit in group.Units)
			{
				// For example, LifeMax 150 at 25 percent gives 150 * 25 / 100 = 37.5, which is
				// floored to 37.
				float lose = Mathf.Floor(unit.LifeMax * LifeLostPct / 100);
				unit.ForceDamage(lose, HitType.Ally);
			}
		}
	}
}
