/// <summary>
/// What a choice does to the run. ConsequenceAmount is gold, a count, a percent, an item ID or an
/// event ID depending on the type; life amounts come from ConsequenceGlobalValue.
/// </summary>
[System.Serializable]
public class SimpleQuestConsequence
{
    public GameEventConsequenceType ConsequenceType;
    public float ConsequenceAmount;
    public float ConsequencePercent = 50f;
    public HeroClass ConsequenceClass;
    public AttackType ConsequenceGlobalValue = AttackType.Normal;
}
