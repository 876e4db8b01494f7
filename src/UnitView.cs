using UnityEngine;

/// <summary>
/// A unit on the battlefield, hero or enemy: its life, its visual and the way it takes damage.
/// Hit goes through CanBeHit first; DoDamage and ForceDamage apply the damage whatever protects
/// the unit. Life never drops below LifeMin, and OnLifeZero runs once when it reaches zero.
/// </summary>
public class UnitView : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    public SpriteRenderer SpriteRendererShadow;

    /// <summary>
    /// Life shown by the bars; it follows Life over a few frames so a hit reads as a drop.
    /// </summary>
    [HideInInspector]
    public float LifeDisplayed;

    public float LifeMin;

    protected bool m_isAlive = true;
    protected bool m_canBeDestroyed = false;

    float m_life;
    float m_lifeMax;
    ActorView m_actorView;

    /// <summary>
    /// The actor of the unit's visual, looked up when first needed because the visual is often
    /// made after the unit.
    /// </summary>
    protected ActorView m_actor
    {
        get
        {
            if (m_actorView == null)
            {
                if (SpriteRenderer != null)
                    m_actorView = SpriteRenderer.GetComponentInParent<ActorView>();
                if (m_actorView == null)
                    m_actorView = GetComponentInChildren<ActorView>();
            }
            return m_actorView;
        }
    }

    public ActorView ActorView
    {
        get { return m_actor; }
    }

    public virtual float Life
    {
        get { return m_life; }
        set { m_life = value; }
    }

    public virtual float LifeMax
    {
        get { return m_lifeMax; }
        set { m_lifeMax = value; }
    }

    /// <summary>
    /// True once the unit is dead and its death animation has ended.
    /// </summary>
    public bool CanBeDestroyed
    {
        get { return m_canBeDestroyed; }
    }

    public void Hit(float damage, HitType hitType = HitType.FightNormal, bool feedback = true)
    {
        if (!m_isAlive || !CanBeHit(damage))
            return;
        DoDamage(damage, hitType, feedback);
    }

    public void DoDamage(float damage, HitType hitType, bool feedback = true)
    {
        if (!m_isAlive)
            return;
        damage = ModifyDamage(damage, hitType);
        if (damage <= 0f)
            return;
        Life = Mathf.Max(LifeMin, Life - damage);
        if (feedback)
            HitInternal(damage);
        OnDamaged(damage, hitType);
        if (Life <= 0f && m_isAlive)
        {
            m_isAlive = false;
            OnLifeZero();
        }
    }

    public void ForceDamage(float damage, HitType hitType = HitType.FightNormal)
    {
        DoDamage(damage, hitType, true);
    }

    public void ForceLifeUpdate()
    {
        LifeDisplayed = Life;
    }

    protected virtual float ModifyDamage(float damage, HitType hitType)
    {
        return damage;
    }

    protected virtual void OnDamaged(float damage, HitType hitType)
    {
    }

    protected virtual bool CanBeHit(float damage)
    {
        return true;
    }

    protected virtual void HitInternal(float damage)
    {
    }

    protected virtual void OnLifeZero()
    {
        m_canBeDestroyed = true;
    }

    public virtual void UpdateGameplay()
    {
    }

    protected virtual void LateUpdateInternal()
    {
    }

    void Update()
    {
        UpdateGameplay();
        LifeDisplayed = Mathf.MoveTowards(LifeDisplayed, Life, Mathf.Max(1f, LifeMax) * 2f * Time.deltaTime);
    }

    void LateUpdate()
    {
        LateUpdateInternal();
    }
}
