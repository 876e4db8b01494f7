/*
 * Base hero state; its virtual properties let subclasses redirect storage.
 */
using UnityEngine;

public class HeroInstance
{
    HeroClass m_heroClass;
    float m_life;

    public virtual HeroClass HeroClass { get => m_heroClass; set => m_heroClass = value; }
    public virtual float Life { get => m_life; set => m_life = value; }
}
