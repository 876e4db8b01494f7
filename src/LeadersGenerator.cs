/// <summary>
/// Makes leader instances from their data and raises their level when their XP reaches the next
/// step of LeaderInformations.XpLeaderPerLevel, up to MaxLevel.
/// </summary>
public class LeadersGenerator
{
	public const int MaxLevel = 5;

	public LeaderInstance GenerateLeader(LeaderData data)
	{
		LeaderInstance leader = new LeaderInstance();
		leader.LeaderType = data.LeaderType;
		leader.HeroClass = data.Class;
		leader.Name = data.Name;
		leader.LeaderCapacity = data.Capacity;
		leader.LifeMax = data.LifeMax;
		leader.Life = data.LifeMax;
		leader.Attack = data.Attack;
		leader.Level = 1;
		leader.XP = 0;
		return leader;
	}

	/// <summary>
	/// One level more, with the stats that level adds, when the leader's XP has reached it; the XP
	/// itself is kept, as the steps are cumulative.
	/// </summary>
	public void GiveLevelLeader(LeaderInstance leader)
	{
		int[] xpPerLevel = LeaderInformations.Instance.XpLeaderPerLevel;
		if (leader.Level >= MaxLevel || leader.Level >= xpPerLevel.Length || leader.XP < xpPerLevel[leader.Level])
			return;

		LeaderData data = LeaderInformations.Instance.GetLeaderFromType(leader.LeaderType);
		leader.Level += 1;
		leader.LifeMax += data.LifePerLevel;
		leader.Life = leader.LifeMax;
		leader.Attack += data.AttackPerLevel;
	}
}
