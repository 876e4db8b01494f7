/*
 * Maps each hero class to its class data and answers sprite lookups and life-max changes through
 * that map. Awake publishes the component as the shared Instance. An unknown class gives a null
 * sprite, an empty idle list, or no change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class data of every hero class, by class.
/// </summary>
public class HeroInformations : MonoBehaviour
{
	public static HeroInformations Instance;

	public List<ClassData> Classes = new List<ClassData>();

	private Dictionary<HeroClass, ClassData> m_heroes;

	public Dictionary<HeroClass, ClassData> Heroes
	{
		get
		{
			// The map is built on first read only, so entries added to Classes later are not seen;
			// when two entries share a class, the later one wins.
			if (m_heroes == null)
			{
				m_heroes = new Dictionary<HeroClass, ClassData>();
				foreach (ClassData data in Classes)
					m_heroes[data.HeroClass] = data;
			}
			return m_heroes;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	public Sprite GetDefaultSprite(HeroClass heroClass)
	{
		ClassData data;
		if (!Heroes.TryGetValue(heroClass, out data))
			return null;
		return data.DefaultSprite;
	}

	public List<Sprite> GetIdleSprite(HeroClass heroClass)
	{
		ClassData data;
		// Also covers class data with no idle sprites, so callers always get a list.
		if (!Heroes.TryGetValue(heroClass, out data) || data.IdleSprites == null)
			return new List<Sprite>();
		return data.IdleSprites;
	}

	public void AddLifeMax(HeroClass heroClass, float value)
	{
		ClassData data;
		if (Heroes.TryGetValue(heroClass, out data))
			data.AddLifeMax(value);
	}

	public void RemoveLifeMax(HeroClass heroClass, float value)
	{
		ClassData data;
		if (Heroes.TryGetValue(heroClass, out data))
			data.RemoveLifeMax(value);
	}
}
