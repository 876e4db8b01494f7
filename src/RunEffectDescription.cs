using System;

/// <summary>
/// Texts and gem modifier of one run effect: above 1 a bonus on the gems of the run, below 1 a
/// malus.
/// </summary>
[Serializable]
public class RunEffectDescription
{
	public RunEffectType Type;
	public string NameKey;
	public string DescKey;
	public float GemModifier = 1f;
}
