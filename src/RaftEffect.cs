using UnityEngine;

/// <summary>
/// A raft carrying a group over the lava flood of the dragon's second phase. It stays under the
/// group's heroes wherever they go, and sinks when the group is gone or the flood is over.
/// </summary>
public class RaftEffect : MonoBehaviour
{
    private HeroGroupView m_group;

    public void Apply(HeroGroupView group)
    {
        m_group = group;
        FollowGroup();
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
    }

    private void LateUpdate()
    {
        if (m_group == null || m_group.UnitsCount == 0 || !MainGameplay.Instance.DragonPhaseTwo)
        {
            Destroy(gameObject);
            return;
        }

        FollowGroup();
    }

    private void FollowGroup()
    {
        Vector3 center = Vector3.zero;
        int count = 0;
        foreach (HeroView unit in m_group.Units)
        {
            if (unit != null)
            {
                center += unit.transform.position;
                count++;
            }
        }

        if (count > 0)
            transform.position = center / count;
    }
}
