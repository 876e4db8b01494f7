/// <summary>
/// Give 100% of mana of heroes group
/// </summary>
public class BenedictionSpellReady : EventSpecialEffect
{

	public BenedictionSpellReady()
	{ }

	public override bool IsBenediction()
	{
		return true;
	}

	public override void StartFight()
	{
		foreach (var group in MainGameplay.Instance.PlayerGroups)
		{
			// Adds 100 mana to every group at the start of each fight.
			group.AddMana(100);
		}
	}


}
