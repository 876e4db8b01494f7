/// <summary>
/// Represent an effect on the gameplay with a timer and if we are in a fight or not
/// </summary>
public abstract class EventSpecialEffect
{
	/// <summary>
	/// Type of effect
	/// </summary>
	public EventSpecialEffectType Type;
	/// <summary>
	/// Tells benedictions apart from curses.
	/// </summary>
	public abstract bool IsBenediction();
	/// <summary>
	/// Number of fights remaining for the effect
	/// </summary>
	public int RemainingFight = 1;

	/// <summary>
	/// Called by the factory so that Type matches the effect that was built.
	/// </summary>
	public void SetEventSpecialEffect(EventSpecialEffectType type)
	{
		Type = type;
	}

	/// <summary>
	/// Effect to apply when starting the gameplay
	/// </summary>
	public virtual void InitializeEffect()
	{ }

	/// <summary>
	/// Effect to remove when finishing the gameplay
	/// </summary>
	public virtual void StopEffect()
	{ }

	/// <summary>
	/// Effect to apply in game
	/// </summary>
	public virtual void UpdateInGame()
	{ }

	/// <summary>
	/// To apply at the start of a fight
	/// </summary>
	public virtual void StartFight()
	{ }

	public override string ToString()
	{
		return GetType().ToString();
	}
}
