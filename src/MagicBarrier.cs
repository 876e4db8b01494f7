using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hurts the heroes that touch it: magic walls between cases, poison cells, lasers. Its area is a
/// box of Size around it, turned with it. A hero is hit at most once every HitInterval seconds.
/// Nothing is hit while CanUpdate is off or while its collider is disabled.
/// </summary>
public class MagicBarrier : MonoBehaviour
{
    public float Damage;
    public bool CanUpdate = true;
    public Vector2 Size = new Vector2(0.11f, 0.11f);
    public float HitInterval = 1f;

    public float DamageInterval
    {
        get { return HitInterval; }
        set { HitInterval = value; }
    }

    Dictionary<HeroView, float> m_lastHits = new Dictionary<HeroView, float>();

    void Update()
    {
        if (!CanUpdate || MainGameplay.Instance == null)
            return;
        Collider2D area = GetComponent<Collider2D>();
        if (area != null && !area.enabled)
            return;

        foreach (HeroGroupView group in new List<HeroGroupView>(MainGameplay.Instance.PlayerGroups))
        {
            if (group == null || group.CanAvoidAttack)
                continue;
            foreach (HeroView hero in new List<HeroView>(group.Units))
            {
                if (hero == null || hero.Life <= 0f || !Touches(hero.transform.position))
                    continue;
                float lastHit;
                if (m_lastHits.TryGetValue(hero, out lastHit) && Time.time - lastHit < HitInterval)
                    continue;
                m_lastHits[hero] = Time.time;
                hero.Hit(Damage, HitType.FightNormal, true);
            }
        }
    }

    /// <summary>
    /// A barrier shrunk to nothing (its enemy dying) touches nothing.
    /// </summary>
    bool Touches(Vector3 position)
    {
        Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        Vector3 scale = transform.lossyScale;
        return Mathf.Abs(local.x) <= Size.x * Mathf.Abs(scale.x) * 0.5f && Mathf.Abs(local.y) <= Size.y * Mathf.Abs(scale.y) * 0.5f;
    }
}
