using System.Collections;
using UnityEngine;

/// <summary>
/// An ice block closing on a group: it becomes the group's effect and follows it, as a child of the
/// group, until it melts after Duration seconds. A group linked to it (LinkGroupEffect) stays
/// stunned while it lasts.
/// </summary>
public class IceBlockGroupEffect : MonoBehaviour
{
    public float Duration = 3f;

    HeroGroupView m_group;

    public HeroGroupView Group
    {
        get { return m_group; }
    }

    public void Apply(HeroGroupView group)
    {
        m_group = group;
        transform.SetParent(group.transform, false);
        transform.localPosition = Vector3.zero;
        group.SetGroupEffect(gameObject);
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_freeze_01");
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
        StartCoroutine(Melt());
    }

    IEnumerator Melt()
    {
        yield return new WaitForSeconds(Duration);
        Break();
    }

    public void Break()
    {
        if (m_group != null)
        {
            m_group.SetGroupEffect(null);
            m_group = null;
        }
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_iceBreak_01");
        Destroy(gameObject);
    }
}
