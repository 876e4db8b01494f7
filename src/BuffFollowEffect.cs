using UnityEngine;

/// <summary>
/// A visual effect that stays on a hero group (a damage boost aura) and goes away with the group.
/// </summary>
public class BuffFollowEffect : MonoBehaviour
{
    public Vector3 Offset;

    HeroGroupView m_group;

    public void Apply(HeroGroupView group)
    {
        m_group = group;
        Follow();
    }

    void LateUpdate()
    {
        if (m_group == null)
        {
            Destroy(gameObject);
            return;
        }
        Follow();
    }

    void Follow()
    {
        transform.position = m_group.transform.position + Offset;
    }
}
