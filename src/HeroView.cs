using System.Collections;
using UnityEngine;

/// <summary>
/// One hero of a group. It walks to the destination its group gives it at its move speed, or
/// flies there in a set time; its life is kept in its HeroInformation. Damage from enemies is
/// scaled by the run's enemy damage multiplier and the group's protections.
/// </summary>
public class HeroView : UnitView
{
    public HeroInformation UnitInformations;

    HeroGroupView m_group;
    float m_baseLifeMax;
    float m_baseDamage;
    Vector3 m_destination;
    bool m_walking;
    Coroutine m_flyRoutine;

    public HeroClass ClassType
    {
        get { return UnitInformations.ClassType; }
    }

    public override float Life
    {
        get { return UnitInformations.Life; }
        set { UnitInformations.Life = value; }
    }

    public override float LifeMax
    {
        get { return UnitInformations.LifeMax; }
        set { UnitInformations.LifeMax = value; }
    }

    /// <summary>
    /// The hero's own attack plus what its group instance adds (levels, items, leader).
    /// </summary>
    public float Damage
    {
        get
        {
            GroupInstance instance = m_group != null ? m_group.GetGroupInstance() : null;
            ClassData classData;
            if (instance == null || !HeroInformations.Instance.Heroes.TryGetValue(ClassType, out classData))
                return UnitInformations.Damage;
            return m_baseDamage + instance.GetAttack(true) - classData.Damage;
        }
    }

    public bool IsMoving
    {
        get { return m_walking || m_flyRoutine != null; }
    }

    public HeroGroupView GetGroup()
    {
        return m_group;
    }

    public void Initialize(HeroInformation information, HeroGroupView group)
    {
        UnitInformations = information;
        m_group = group;
        m_baseLifeMax = information.LifeMax;
        m_baseDamage = information.Damage;
        name = "Hero_" + information.ClassType;

        if (SpriteRenderer != null)
            SpriteRenderer.sprite = HeroInformations.Instance.GetDefaultSprite(information.ClassType);
        if (ActorView != null)
        {
            ActorView.AnimationDefinition idle = ActorView.States.Find(s => s.Name == "Idle");
            if (idle != null)
                idle.Sprites = HeroInformations.Instance.GetIdleSprite(information.ClassType).ToArray();
            ActorView.SetState("Idle");
        }
        RefreshLifeMax();
        LifeDisplayed = Life;
    }

    /// <summary>
    /// Applies the group's life bonus to the hero; a hero at full life stays full, any other keeps
    /// its life.
    /// </summary>
    public void RefreshLifeMax()
    {
        GroupInstance instance = m_group != null ? m_group.GetGroupInstance() : null;
        ClassData classData;
        if (instance == null || !HeroInformations.Instance.Heroes.TryGetValue(ClassType, out classData))
            return;
        bool full = Life >= LifeMax;
        float lifeMax = m_baseLifeMax + instance.GetLifeMax(true) - classData.LifeMax;
        LifeMax = Mathf.Max(1f, lifeMax);
        if (full || Life > LifeMax)
            Life = LifeMax;
    }

    /// <summary>
    /// Raises life by up to value without passing the maximum; answers what was gained.
    /// </summary>
    public float Heal(float value)
    {
        if (!m_isAlive || value <= 0f)
            return 0f;
        float before = Life;
        Life = Mathf.Min(LifeMax, Life + value);
        return Life - before;
    }

    public void SetDestination(Vector3 destination)
    {
        m_destination = destination;
        m_walking = m_flyRoutine == null;
    }

    public void Teleport(Vector3 destination)
    {
        StopFly();
        m_destination = destination;
        m_walking = false;
        transform.position = destination;
    }

    /// <summary>
    /// Flies in an arc to the destination in the given time; a time of zero lands at once.
    /// </summary>
    public void Fly(Vector3 destination, float time)
    {
        StopFly();
        m_destination = destination;
        m_walking = false;
        if (time <= 0f || !gameObject.activeInHierarchy)
        {
            transform.position = destination;
            return;
        }
        m_flyRoutine = StartCoroutine(FlyRoutine(destination, time));
    }

    void StopFly()
    {
        if (m_flyRoutine != null)
        {
            StopCoroutine(m_flyRoutine);
            m_flyRoutine = null;
        }
    }

    IEnumerator FlyRoutine(Vector3 destination, float time)
    {
        Vector3 start = transform.position;
        float passed = 0f;
        while (passed < time)
        {
            passed += Time.deltaTime;
            float t = Mathf.Clamp01(passed / time);
            transform.position = Vector3.Lerp(start, destination, t) + new Vector3(0f, Mathf.Sin(t * Mathf.PI) * 0.054f, 0f);
            yield return null;
        }
        transform.position = destination;
        m_flyRoutine = null;
    }

    public override void UpdateGameplay()
    {
        if (!m_walking)
            return;
        float speed = UnitInformations.MoveSpeed > 0f ? UnitInformations.MoveSpeed : 2f;
        Vector3 delta = m_destination - transform.position;
        float step = speed * Time.deltaTime;
        if (delta.magnitude <= step)
        {
            transform.position = m_destination;
            m_walking = false;
        }
        else
        {
            transform.position += delta.normalized * step;
        }
    }

    protected override void LateUpdateInternal()
    {
        if (SpriteRenderer != null)
            SpriteRenderer.sortingOrder = GraphicsTool.GetSorting(transform.position);
    }

    protected override bool CanBeHit(float damage)
    {
        return m_group != null && m_group.CanTakeHit(false);
    }

    protected override float ModifyDamage(float damage, HitType hitType)
    {
        if (hitType == HitType.Ally || m_group == null)
            return damage;
        return m_group.ModifyDamageTaken(damage);
    }

    protected override void HitInternal(float damage)
    {
        ShowHitFeedback(damage, false);
    }

    /// <summary>
    /// The damage number over the hero, larger for a critical hit, and the hit animation.
    /// </summary>
    public void ShowHitFeedback(float damage, bool critical)
    {
        Vector3 randomNoise = UnityEngine.Random.insideUnitCircle * 0.1f + new Vector2(0, 0.25f);
        float scale = critical ? 1.2f : 0.8f;
        MainGameplayUI.Instance.AddTextFeedback(transform.position + randomNoise, "-" + (int)damage, Color.red, new Vector3(scale, scale, scale), critical, 0.2f);
        if (ActorView != null)
            ActorView.PlayAction("Hit");
    }

    protected override void OnDamaged(float damage, HitType hitType)
    {
        if (hitType != HitType.Ally)
            AchievementsManager.Instance.ProgressTracker.AddHit(damage);
    }

    protected override void OnLifeZero()
    {
        AchievementsManager.Instance.ProgressTracker.AddUnitLost();
        if (m_group != null)
            m_group.OnUnitDead(this);
        StartCoroutine(DeathRoutine());
    }

    IEnumerator DeathRoutine()
    {
        float duration = 0.3f;
        if (ActorView != null && ActorView.HasAction("Death"))
        {
            ActorView.PlayAction("Death");
            duration = ActorView.GetActionDuration("Death");
        }
        yield return new WaitForSeconds(duration);
        m_canBeDestroyed = true;
        Destroy(gameObject);
    }
}
