/// <summary>
/// Condition on an event choice: None, or a class condition.
/// </summary>
public enum GameEventChoiceCondition
{
    None,
    ClassCondition
}
