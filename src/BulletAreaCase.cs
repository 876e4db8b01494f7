using UnityEngine;

/// <summary>
/// A shell (or a falling icicle) dropping onto one case at Speed units per second. On landing it
/// hurts the group standing there, unless a shield on the case takes the hit.
/// </summary>
public class BulletAreaCase : BulletBase
{
    public bool isConeBullet;

    BoardCase m_destination;

    public void SetDestination(BoardCase boardCase)
    {
        m_destination = boardCase;
    }

    protected override void Update()
    {
        if (m_destroyed || m_destination == null)
            return;

        Vector3 target = m_destination.transform.position;
        Vector3 toTarget = target - transform.position;
        float step = Speed * Time.deltaTime;
        if (toTarget.magnitude > step)
        {
            transform.position += toTarget.normalized * step;
            return;
        }

        transform.position = target;
        Land();
    }

    void Land()
    {
        HeroGroupView group = m_destination.CurrentGroup;
        if (group != null && !group.CanAvoidAttack && m_destination.CanDamage(Damage))
            group.AreaDamage(Damage);

        if (isConeBullet)
        {
            SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_iceBreak_01");
            BaseGameEvent.ShakeCameraLittle(0.1f);
        }
        else
        {
            MoveableBomb.PlayExplosion(m_destination);
        }

        DestroyBullet();
    }
}
