using System.Collections.Generic;
using UnityEngine;

public class RunEffectManager : MonoBehaviour
{
	public static RunEffectManager Instance;

	public List<RunEffectDescription> RunEffects = new List<RunEffectDescription>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Null for a type without a description, such as None.
	/// </summary>
	public RunEffectDescription GetRunEffectDescription(RunEffectType type)
	{
		foreach (RunEffectDescription description in RunEffects)
		{
			if (description.Type == type)
				return description;
		}
		return null;
	}
}
