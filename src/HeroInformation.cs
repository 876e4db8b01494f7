using System;

/// <summary>
/// One hero as it enters the board: a copy of its class data that the unit may change (cost,
/// speed, a leader's stats) without touching the class.
/// </summary>
[Serializable]
public class HeroInformation
{
	public HeroClass ClassType;
	public string Name;
	public float Life;
	public float LifeMax;
	public float Damage;
	public float MoveSpeed;
	public int Range;
	public int Cost;
	public LeaderInstance LeaderData;

	public HeroInformation(ClassData classData)
	{
		ClassType = classData.HeroClass;
		Name = HeroesTranslation.GetClassName(classData.HeroClass);
		LifeMax = classData.LifeMax;
		Life = LifeMax;
		Damage = classData.Damage;
		MoveSpeed = classData.MoveSpeed;
		Range = classData.Range;
		Cost = classData.Cost;
	}
}
