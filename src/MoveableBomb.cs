using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A bomb lying on a case. It goes off when a group steps on it, when its fuse ends (FuseTime above
/// 0) or when Explode is called: the group on its case is hurt, and a blast on the row by the enemy
/// opens its door for a while. OnDestroy is raised as it goes off, while CurrentCase still tells
/// where.
/// </summary>
public class MoveableBomb : MoveableBoardItem
{
    public int Damage = 1;
    public GameObject Visual;
    public float FuseTime;

    public event Action<MoveableBomb> OnDestroy;

    bool m_exploded;

    public override void Initialize(BoardCase boardCase, bool enterGroup = false)
    {
        base.Initialize(boardCase, enterGroup);
        if (FuseTime > 0f)
            StartCoroutine(Fuse());
    }

    IEnumerator Fuse()
    {
        yield return new WaitForSeconds(FuseTime);
        Explode();
    }

    /// <summary>
    /// The case's entry goes on after this call, so the blast comes at the end of the frame.
    /// </summary>
    public override void OnEnter(HeroGroupView group)
    {
        StartCoroutine(ExplodeAtEndOfFrame());
    }

    IEnumerator ExplodeAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        Explode();
    }

    public virtual void Explode()
    {
        Explode(CurrentCase);
    }

    public void Explode(BoardCase boardCase)
    {
        if (m_exploded)
            return;
        m_exploded = true;

        if (CurrentCase == null)
            CurrentCase = boardCase;
        RemoveFromCase();

        if (boardCase != null)
        {
            PlayExplosion(boardCase);

            HeroGroupView group = boardCase.CurrentGroup;
            if (group != null && !group.CanAvoidAttack && boardCase.CanDamage(Damage))
                group.AreaDamage(Damage);

            if (boardCase.Y == 2)
                SendGameplayEvent(new ExplosionTopGameplayEvent());

            OnExploded(boardCase);
        }

        if (OnDestroy != null)
            OnDestroy(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// A bomb's blast on the case, as seen and heard; it hurts no one.
    /// </summary>
    public static void PlayExplosion(BoardCase boardCase)
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_gen_Enemy_bomb_explode_01");
        GameObject explosion = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.CaseExplosion);
        explosion.transform.position = boardCase.transform.position;
        Destroy(explosion, 1f);
        BaseGameEvent.ShakeCameraLittle(0.2f);
    }

    protected virtual void OnExploded(BoardCase boardCase)
    {
    }
}
