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
    public Vector2 Size = new Vector2(0.6f, 0.6f);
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

    bool Touches(Vector3 position)
    {
        Vector3 local = transform.InverseTransformPoint(position);
        return Mathf.Abs(local.x) <= Size.x * 0.5f && Mathf.Abs(local.y) <= Size.y * 0.5f;
    }
}
