using System.Collections.Generic;

/// <summary>
/// A choice of an event. A plain choice applies all its consequences; a percent choice applies
/// only one of its first two, rolled with the left one's ConsequencePercent.
/// </summary>
[System.Serializable]
public class SimpleQuestChoice
{
    public string Text = string.Empty;
    public GameEventChoiceCondition Condition;
    public HeroClass ClassCondition;
    public bool IsPercentChoice;
    public List<SimpleQuestConsequence> Consequences = new List<SimpleQuestConsequence>();
}
