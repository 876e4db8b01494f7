using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The heroes of one class standing together on a case of the board. The group is selected and
/// moved by swipes, attacks the enemy in front of it while a fight runs, fills its mana and casts
/// its class spell when tapped with full mana, and takes the damage aimed at its case. Its
/// transform follows the middle of its heroes, which walk on their own to their places.
/// </summary>
public class HeroGroupView : MonoBehaviour
{
    public const float ManaMax = 100f;

    /// <summary>
    /// Seconds between two attacks of the group.
    /// </summary>
    public float AttackInterval = 1.5f;
    /// <summary>
    /// Mana gained per second in a fight; 10 fills the spell in ten seconds.
    /// </summary>
    public float ManaPerSecond = 10f;
    public Vector3 BarsOffset = new Vector3(0f, 0.08f, 0f);
    public GameObject SelectionVisual;

    [Header("Leader common capacities")]
    public float LeaderDamagePercent = 20f;
    public float LeaderLifePercent = 20f;
    public float LeaderShieldMul = 1f;
    public float LeaderHealOnStart = 10f;
    public float LeaderDodgePercent = 15f;
    public float LeaderGoldOnStart = 5f;

    [HideInInspector]
    public HeroClass ClassType;
    [HideInInspector]
    public List<HeroView> Units = new List<HeroView>();
    [HideInInspector]
    public bool CanAvoidAttack;
    [HideInInspector]
    public bool BlockRegenMana;
    [HideInInspector]
    public float VampyrismValue;
    [System.NonSerialized]
    public GameObject AttachedObject;

    static readonly Vector3[] s_formation =
    {
        new Vector3(-0.036f, 0.021f, 0f),
        new Vector3(0.036f, 0.021f, 0f),
        new Vector3(0f, -0.021f, 0f),
        new Vector3(-0.054f, -0.036f, 0f),
        new Vector3(0.054f, -0.036f, 0f),
    };

    BaseClassBehavior m_classBehavior;
    BoardCase m_case;
    float m_mana;
    float m_attackTimer;
    bool m_inFight;
    bool m_invincible;
    bool m_selected;
    bool m_dead;
    bool m_effectStun;
    Vector3 m_swipDirection;
    GameObject m_groupEffect;
    List<Vector3> m_offsets = new List<Vector3>();
    HeroView m_lastUnitLost;

    GameObject m_bars;
    Transform m_lifeFill;
    Transform m_manaFill;
    bool m_barsVisible = true;

    public BaseClassBehavior ClassBehavior
    {
        get { return m_classBehavior; }
    }

    public bool Stun { get; private set; }

    public float Mana
    {
        get { return m_mana; }
    }

    public int UnitsCount
    {
        get { return Units.Count; }
    }

    /// <summary>
    /// Summoned groups, such as skeletons, which last for one fight only.
    /// </summary>
    public bool IsInvocation
    {
        get { return m_classBehavior != null && m_classBehavior.IsTemporary; }
    }

    public static HeroGroupView Create(HeroClass classType)
    {
        HeroGroupView group = ResourcesManager.Instance.Instantiate<HeroGroupView>(ResourcesCollection.Heroes, ResourcesHeroes.GroupView);
        group.Initialize(classType);
        return group;
    }

    public void Initialize(HeroClass classType)
    {
        ClassType = classType;
        name = "Group_" + classType;
        m_classBehavior = BaseClassBehavior.Create(classType);

        m_bars = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.HeroLifebar);
        if (m_bars != null)
        {
            m_bars.transform.SetParent(transform, false);
            m_bars.transform.localPosition = BarsOffset;
            m_lifeFill = m_bars.transform.Find("Life");
            m_manaFill = m_bars.transform.Find("Mana");
        }
        if (SelectionVisual != null)
            SelectionVisual.SetActive(false);

        GroupInstance instance = GetGroupInstance();
        if (instance != null)
        {
            foreach (BaseCapacity capacity in instance.Capacities)
            {
                if (capacity.LeaderCapacity)
                    AddCapacityInternal(capacity);
            }
        }
    }

    public GroupInstance GetGroupInstance()
    {
        GroupInstance instance;
        if (PlayerGameplay.Instance == null || !PlayerGameplay.Instance.GroupInstances.TryGetValue(ClassType, out instance))
            return null;
        return instance;
    }

    /// <summary>
    /// Makes a hero from its information and adds it to the group. A leader brings the capacity
    /// of its leader data to the group instance.
    /// </summary>
    public HeroView AddUnit(HeroInformation information)
    {
        HeroView hero = ResourcesManager.Instance.Instantiate<HeroView>(ResourcesCollection.Heroes, ResourcesHeroes.PlayerHero);
        Units.Add(hero);
        hero.Initialize(information, this);
        hero.Teleport(m_case != null ? m_case.transform.position : transform.position);

        if (information.LeaderData != null)
        {
            BaseCapacity capacity = CreateLeaderCapacity(information.LeaderData.LeaderCapacity);
            GroupInstance instance = GetGroupInstance();
            if (instance != null)
                instance.AddCapacity(capacity);
            if (m_classBehavior.LeaderCapacity != capacity)
                AddCapacityInternal(capacity);
        }

        UnitDisperse();
        return hero;
    }

    BaseCapacity CreateLeaderCapacity(CapacityType type)
    {
        BaseCapacity capacity;
        switch (type)
        {
            case CapacityType.LeaderCommonCapacityDamage:
                capacity = new MoreDamageCapacityPercent();
                capacity.Initialize(LeaderDamagePercent);
                break;
            case CapacityType.LeaderCommonCapacityHealth:
                capacity = new MoreLifeCapacityPercent();
                capacity.Initialize(LeaderLifePercent);
                break;
            case CapacityType.LeaderCommonCapacityShield:
                capacity = new BaseCapacity();
                capacity.Initialize(LeaderShieldMul);
                break;
            case CapacityType.LeaderCommonCapacityHealOnStart:
                capacity = new BaseCapacity();
                capacity.Initialize(LeaderHealOnStart);
                break;
            case CapacityType.LeaderCommonCapacityDodge:
                capacity = new BaseCapacity();
                capacity.Initialize(LeaderDodgePercent);
                break;
            case CapacityType.LeaderCommonCapacityGoldOnStart:
                capacity = new BaseCapacity();
                capacity.Initialize(LeaderGoldOnStart);
                break;
            default:
                capacity = new BaseCapacity();
                break;
        }
        capacity.Type = type;
        capacity.LeaderCapacity = true;
        return capacity;
    }

    public void AddCapacityInternal(BaseCapacity capacity)
    {
        if (capacity.LeaderCapacity)
        {
            m_classBehavior.LeaderCapacity = capacity;
            m_classBehavior.OnApply(capacity.Type);
        }
        RefreshUnitsLife();
    }

    public void RemoveCapacityInternal(BaseCapacity capacity)
    {
        if (capacity == null)
            return;
        if (capacity.LeaderCapacity && m_classBehavior.LeaderCapacity == capacity)
        {
            m_classBehavior.OnUnApply(capacity.Type);
            m_classBehavior.LeaderCapacity = null;
        }
        RefreshUnitsLife();
    }

    void RefreshUnitsLife()
    {
        foreach (HeroView unit in Units)
            unit.RefreshLifeMax();
    }

    /// <summary>
    /// Sum of the values of the group's capacities of these types, items included.
    /// </summary>
    public float GetCapacityValue(params CapacityType[] types)
    {
        GroupInstance instance = GetGroupInstance();
        if (instance == null)
            return 0f;
        float value = 0f;
        foreach (BaseCapacity capacity in instance.Capacities)
        {
            if (System.Array.IndexOf(types, capacity.Type) >= 0)
                value += capacity.Value;
        }
        return value;
    }

    public BoardCase GetCase()
    {
        return m_case;
    }

    /// <summary>
    /// A group that has just lost its last hero still answers that hero for index 0, so the hit
    /// that killed it can show where it fell.
    /// </summary>
    public HeroView GetUnit(int index)
    {
        if (index == 0 && Units.Count == 0 && m_dead)
            return m_lastUnitLost;
        if (index < 0 || index >= Units.Count)
            return null;
        return Units[index];
    }

    public HeroView GetUnitAlive()
    {
        return Units.Find(unit => unit != null && unit.Life > 0f);
    }

    #region Cases and moves

    void ChangeCase(BoardCase boardCase)
    {
        if (m_case == boardCase)
            return;

        if (m_case != null)
        {
            BoardCase previous = m_case;
            m_case = null;
            if (previous.CurrentGroup == this)
                previous.CurrentGroup = null;
            previous.Exit(this);
            m_classBehavior.ExitCase(this, previous);
        }

        m_case = boardCase;

        if (m_case != null)
        {
            m_case.CurrentGroup = this;
            m_case.Enter(this);
            m_classBehavior.EnterCase(this, m_case);
        }
    }

    Vector3 GetPlace(int index, Vector3 center)
    {
        Vector3 offset = index < m_offsets.Count ? m_offsets[index] : Vector3.zero;
        return center + offset;
    }

    /// <summary>
    /// The group walks to the case; SetCase(null) takes it off the board where it stands.
    /// </summary>
    public void SetCase(BoardCase boardCase)
    {
        if (m_dead)
            return;
        ChangeCase(boardCase);
        if (m_case == null)
            return;
        for (int i = 0; i < Units.Count; i++)
            Units[i].SetDestination(GetPlace(i, m_case.transform.position));
    }

    /// <summary>
    /// Leaves the current case without moving, so another group can take it.
    /// </summary>
    public void ExitCase()
    {
        ChangeCase(null);
    }

    public void MoveFly(BoardCase boardCase, float time = 0.3f)
    {
        if (boardCase == null || m_dead)
            return;
        ChangeCase(boardCase);
        for (int i = 0; i < Units.Count; i++)
            Units[i].Fly(GetPlace(i, boardCase.transform.position), time);
    }

    /// <summary>
    /// Flies off the board to a position; the group holds no case until it is given one.
    /// </summary>
    public void MoveFly(Vector3 position, float time = 0.3f)
    {
        if (m_dead)
            return;
        ChangeCase(null);
        for (int i = 0; i < Units.Count; i++)
            Units[i].Fly(GetPlace(i, position), time);
    }

    public void Teleport(Vector3 position)
    {
        if (m_dead)
            return;
        ChangeCase(null);
        for (int i = 0; i < Units.Count; i++)
            Units[i].Teleport(GetPlace(i, position));
        transform.position = position;
    }

    public void Teleport(BoardCase boardCase)
    {
        if (boardCase == null || m_dead)
            return;
        ChangeCase(boardCase);
        for (int i = 0; i < Units.Count; i++)
            Units[i].Teleport(GetPlace(i, boardCase.transform.position));
        transform.position = boardCase.transform.position;
    }

    public void TeleportToCase(BoardCase boardCase)
    {
        Teleport(boardCase);
    }

    public bool IsMoving()
    {
        foreach (HeroView unit in Units)
        {
            if (unit != null && unit.IsMoving)
                return true;
        }
        return false;
    }

    /// <summary>
    /// New places around the case for the heroes, each a little off the formation.
    /// </summary>
    public void UnitDisperse()
    {
        m_offsets.Clear();
        for (int i = 0; i < Units.Count; i++)
        {
            Vector3 offset = s_formation[i % s_formation.Length];
            offset += (Vector3)(Random.insideUnitCircle * 0.007f);
            m_offsets.Add(offset);
        }
        if (m_case != null)
        {
            for (int i = 0; i < Units.Count; i++)
                Units[i].SetDestination(GetPlace(i, m_case.transform.position));
        }
    }

    /// <summary>
    /// Called once the board has been moved to boardOffsetY: the heroes are put back on their case
    /// at once.
    /// </summary>
    public void SetDestinationsWithOffset(float boardOffsetY)
    {
        if (m_case == null)
            return;
        for (int i = 0; i < Units.Count; i++)
            Units[i].Teleport(GetPlace(i, m_case.transform.position));
    }

    /// <summary>
    /// InputController hands the vector from the finger back to where it was pressed; the group
    /// goes the way the finger went.
    /// </summary>
    public void Swip(Vector3 direction)
    {
        m_swipDirection = -direction;
    }

    /// <summary>
    /// Moves one case in the swiped direction. A free case is walked to; a case held by a group
    /// that can move swaps the two groups; a blocked, reserved or missing case stops the move.
    /// </summary>
    public void ApplySwip()
    {
        Vector3 direction = m_swipDirection;
        m_swipDirection = Vector3.zero;
        if (direction == Vector3.zero || m_case == null || Stun || m_dead || !m_classBehavior.CanMove())
            return;

        int dx = 0;
        int dy = 0;
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            dx = direction.x > 0 ? 1 : -1;
        else
            dy = direction.y > 0 ? 1 : -1;

        BoardCase target = MainGameplay.Instance.Board.GetCaseAt(m_case.X + dx, m_case.Y + dy);
        if (target == null || target.Blocked || target.Reserved)
            return;

        HeroGroupView other = target.CurrentGroup;
        if (other == null)
        {
            SetCase(target);
            return;
        }
        if (other.Stun || !other.ClassBehavior.CanMove())
            return;

        BoardCase previous = m_case;
        ExitCase();
        other.ExitCase();
        SetCase(target);
        other.SetCase(previous);
    }

    public void SetSelected(bool selected)
    {
        m_selected = selected;
        if (SelectionVisual != null)
            SelectionVisual.SetActive(selected);
        foreach (HeroView unit in Units)
        {
            if (unit != null && unit.SpriteRenderer != null)
                unit.transform.localScale = selected ? new Vector3(1.1f, 1.1f, 1f) : Vector3.one;
        }
    }

    #endregion

    #region Fight

    /// <summary>
    /// Called by MainGameplay when a fight starts: the class and the group's capacities act.
    /// </summary>
    public void StartFight()
    {
        m_inFight = true;
        m_attackTimer = Random.Range(0.1f, AttackInterval * 0.5f);
        m_classBehavior.StartFight(this);
        GroupInstance instance = GetGroupInstance();
        if (instance != null)
        {
            foreach (BaseCapacity capacity in new List<BaseCapacity>(instance.Capacities))
                capacity.StartFight(this);
        }
    }

    /// <summary>
    /// Called by MainGameplay when a fight ends. A summoned group dies here.
    /// </summary>
    public void EndFight()
    {
        m_inFight = false;
        m_classBehavior.EndFight(this);
    }

    /// <summary>
    /// The enemy the group attacks: an attackable one first, then the one nearest its column.
    /// </summary>
    public EnemyView GetTarget()
    {
        if (MainGameplay.Instance == null)
            return null;
        int column = m_case != null ? m_case.X : 1;
        EnemyView best = null;
        int bestScore = int.MaxValue;
        foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
        {
            if (enemy == null || !enemy.IsAlive)
                continue;
            int score = Mathf.Abs(enemy.CurrentCell - column) + (enemy.Attackable ? 0 : 10);
            if (score < bestScore)
            {
                bestScore = score;
                best = enemy;
            }
        }
        return best;
    }

    public float GetDamageMultiplier()
    {
        return m_case != null ? m_case.GetBoostModifier(BoostSpell.BoostType.Damage) : 1f;
    }

    public float GetUnitDamage(HeroView unit)
    {
        return m_classBehavior.GetDamage(unit.Damage, GetDamageMultiplier());
    }

    /// <summary>
    /// One attack of every hero of the group added up.
    /// </summary>
    public float GetGroupDamage()
    {
        float damage = 0f;
        foreach (HeroView unit in Units)
        {
            if (unit != null && unit.Life > 0f)
                damage += GetUnitDamage(unit);
        }
        return damage;
    }

    /// <summary>
    /// Melee groups only reach the enemies from the front row.
    /// </summary>
    bool CanAttackNow(EnemyView target)
    {
        if (m_case == null || Stun || !m_classBehavior.CanAttack() || target == null || !target.Attackable)
            return false;
        return m_classBehavior.IsRange() || m_case.Y == Board.Size - 1;
    }

    bool IsFightPaused()
    {
        return MainGameplay.Instance == null || MainGameplay.Instance.IsPaused();
    }

    void Update()
    {
        if (m_dead)
            return;

        if (m_effectStun && !HasGroupEffect())
        {
            m_effectStun = false;
            StopStun();
        }

        if (IsFightPaused())
            return;

        m_classBehavior.Update(this);

        if (!m_inFight)
            return;

        if (!Stun && !BlockRegenMana && !MainGameplay.Instance.NoManaRegenCurse && m_classBehavior.CanRegenMana())
        {
            float speed = ManaPerSecond * (1f + GetCapacityValue(CapacityType.ReduceSpellCoolDown) / 100f);
            if (m_case != null)
                speed *= m_case.GetBoostModifier(BoostSpell.BoostType.Mana);
            AddMana(speed * Time.deltaTime);
        }

        m_attackTimer -= Time.deltaTime;
        if (m_attackTimer <= 0f)
        {
            EnemyView target = GetTarget();
            if (CanAttackNow(target))
            {
                m_attackTimer = AttackInterval;
                StartCoroutine(AttackRoutine(target));
            }
        }
    }

    IEnumerator AttackRoutine(EnemyView target)
    {
        foreach (HeroView unit in new List<HeroView>(Units))
        {
            if (target == null || !target.IsAlive || !target.Attackable)
                yield break;
            if (unit != null && unit.Life > 0f)
                UnitAttack(unit, target);
            yield return new WaitForSeconds(0.08f);
        }
    }

    /// <summary>
    /// A ranged hero throws the class projectile; a melee hero, or a class whose attack is no
    /// projectile, strikes the enemy at once.
    /// </summary>
    void UnitAttack(HeroView unit, EnemyView target)
    {
        float damage = GetUnitDamage(unit);
        if (unit.ActorView != null)
            unit.ActorView.PlayAction("Attack");

        GameObject prefab = m_classBehavior.GetAttackPrefab();
        GameObject attack = prefab != null ? Instantiate(prefab) : null;
        BulletTarget bullet = attack != null ? attack.GetComponent<BulletTarget>() : null;
        if (bullet != null && m_classBehavior.IsRange())
        {
            attack.transform.position = unit.transform.position;
            bullet.Damage = damage;
            bullet.Target = target;
            bullet.Owner = this;
            return;
        }

        if (attack != null)
        {
            if (bullet != null)
                Destroy(bullet);
            attack.transform.position = target.transform.position;
            Destroy(attack, 0.5f);
        }
        target.Hit(damage, HitType.FightNormal, true);
        OnDamageDealt(damage);
    }

    /// <summary>
    /// Life steal: each hit heals the group by VampyrismValue, unless the class gives it to another
    /// group.
    /// </summary>
    public void OnDamageDealt(float damage)
    {
        if (VampyrismValue <= 0f || m_dead)
            return;
        if (!m_classBehavior.LifeStealForOther())
            Heal(VampyrismValue);
    }

    /// <summary>
    /// A tap on the group: with full mana, and in a fight unless the class can cast after it, the
    /// class spell is cast and the mana emptied.
    /// </summary>
    public void DoAction()
    {
        if (m_dead || Stun || m_mana < ManaMax)
            return;
        if (!m_inFight && !m_classBehavior.CanUseSpellAfterFight())
            return;
        if (!m_classBehavior.IsSpellAvailable() || !m_classBehavior.CanLaunchSpell(this))
            return;

        m_mana = 0f;
        UpdateMana();
        foreach (HeroView unit in Units)
        {
            if (unit != null && unit.ActorView != null)
                unit.ActorView.PlayAction("Ulti");
        }
        AchievementsManager.Instance.ProgressTracker.AddSpell(ClassType);
        m_classBehavior.LaunchSpell(this);
    }

    public void AddMana(float value)
    {
        m_mana = Mathf.Clamp(m_mana + value, 0f, ManaMax);
    }

    public void ResetMana()
    {
        m_mana = 0f;
        UpdateMana();
    }

    public void UpdateMana()
    {
        if (m_manaFill != null)
            m_manaFill.localScale = new Vector3(m_mana / ManaMax, 1f, 1f);
    }

    public void StartStun()
    {
        Stun = true;
        if (m_selected)
            SetSelected(false);
    }

    public void StopStun()
    {
        Stun = false;
    }

    public void SetInvincibility(bool state)
    {
        m_invincible = state;
    }

    /// <summary>
    /// Effects stuck on the group, such as an ice block; the group counts as holding one while
    /// the effect object lives.
    /// </summary>
    public void SetGroupEffect(GameObject effect)
    {
        m_groupEffect = effect;
    }

    public bool HasGroupEffect()
    {
        return m_groupEffect != null;
    }

    /// <summary>
    /// Ties the group to its group effect: with stun set, the group stays stunned until the
    /// effect is gone.
    /// </summary>
    public void LinkGroupEffect(bool stun)
    {
        if (!stun || !HasGroupEffect())
            return;
        m_effectStun = true;
        StartStun();
    }

    /// <summary>
    /// Whether a hit reaches the group: invincibility and the class always protect it; an
    /// avoidable hit also misses a group that avoids attacks, or one that dodges.
    /// </summary>
    public bool CanTakeHit(bool unavoidable)
    {
        if (m_dead || m_invincible || MainGameplay.Instance.GlobalInvincibility)
            return false;
        if (!m_classBehavior.CanTakeDamage(this))
            return false;
        if (unavoidable)
            return true;
        if (CanAvoidAttack)
            return false;
        float dodge = GetCapacityValue(CapacityType.LeaderCommonCapacityDodge, CapacityType.EscapeDamage);
        if (dodge > 0f && Random.Range(0f, 100f) < dodge)
        {
            MainGameplayUI.Instance.AddTextFeedback(transform.position, "DODGE", Color.white, Vector3.one, false, 0.2f);
            return false;
        }
        return true;
    }

    public float ModifyDamageTaken(float damage)
    {
        damage *= MainGameplay.Instance.EnemyDamageMultiplier;
        float reduction = Mathf.Clamp(GetCapacityValue(CapacityType.ReduceDamage), 0f, 100f);
        return damage * (1f - reduction / 100f);
    }

    /// <summary>
    /// Damage to every hero of the group; the shield of its case takes the hit instead. A critical
    /// hit shows bigger on the heroes. A static fight hit (the group grabbed, thrown or cornered)
    /// cannot be dodged nor avoided.
    /// </summary>
    public void AreaDamage(float damage, bool isCritical = false, bool staticFight = false)
    {
        if (m_dead || Units.Count == 0)
            return;
        if (m_case != null && !m_case.CanDamage(damage))
            return;
        if (!CanTakeHit(staticFight))
            return;
        foreach (HeroView unit in new List<HeroView>(Units))
        {
            if (unit == null)
                continue;
            unit.DoDamage(damage, HitType.FightNormal, !isCritical);
            if (isCritical)
                unit.ShowHitFeedback(damage, true);
        }
    }

    /// <summary>
    /// Heals every hero of the group by value, more on a heal boost; true when any life was
    /// gained.
    /// </summary>
    public bool Heal(float value)
    {
        if (m_dead)
            return false;
        if (m_case != null)
            value *= m_case.GetBoostModifier(BoostSpell.BoostType.Heal);
        float gained = 0f;
        foreach (HeroView unit in Units)
        {
            if (unit != null)
                gained += unit.Heal(value);
        }
        if (gained <= 0f)
            return false;
        AchievementsManager.Instance.ProgressTracker.AddHeal(gained);
        MainGameplayUI.Instance.AddTextFeedback(transform.position, "+" + (int)gained, Color.green, Vector3.one, false, 0.2f);
        return true;
    }

    public void OnUnitDead(HeroView unit)
    {
        Units.Remove(unit);
        m_lastUnitLost = unit;
        if (unit.UnitInformations.LeaderData != null)
        {
            GroupInstance instance = GetGroupInstance();
            if (instance != null)
                instance.RemoveLeaderCapacity();
            if (m_classBehavior.LeaderCapacity != null)
                RemoveCapacityInternal(m_classBehavior.LeaderCapacity);
        }
        m_classBehavior.UnitLost(this);

        if (Units.Count == 0)
        {
            Die();
            return;
        }
        UnitDisperse();
    }

    public void ForceKill()
    {
        foreach (HeroView unit in new List<HeroView>(Units))
        {
            if (unit != null)
                unit.ForceDamage(unit.Life, HitType.Ally);
        }
    }

    /// <summary>
    /// The group leaves the fight at once but keeps its case until it is destroyed a second
    /// later, so code that has just hit the case still finds it there.
    /// </summary>
    void Die()
    {
        if (m_dead)
            return;
        m_dead = true;
        m_inFight = false;
        HideBars();
        if (AttachedObject != null)
            Destroy(AttachedObject);
        MainGameplay.Instance.RemoveGroup(this);
        Destroy(gameObject, 1f);
    }

    #endregion

    #region Visual

    public void SetState(string state)
    {
        foreach (HeroView unit in Units)
        {
            if (unit != null && unit.ActorView != null)
                unit.ActorView.SetState(state);
        }
    }

    public void SpawnAnimation()
    {
        foreach (HeroView unit in Units)
        {
            if (unit == null)
                continue;
            unit.transform.localScale = Vector3.zero;
            LeanTween.scale(unit.gameObject, Vector3.one, 0.3f).setEaseOutCubic();
            if (unit.ActorView != null)
                unit.ActorView.PlayAction("Spawn");
        }
    }

    public void HideRenderer()
    {
        SetRenderers(false);
    }

    public void ShowRenderer()
    {
        SetRenderers(true);
    }

    void SetRenderers(bool visible)
    {
        foreach (HeroView unit in Units)
        {
            if (unit == null)
                continue;
            if (unit.SpriteRenderer != null)
                unit.SpriteRenderer.enabled = visible;
            if (unit.SpriteRendererShadow != null)
                unit.SpriteRendererShadow.enabled = visible;
        }
    }

    public void ShowBars()
    {
        m_barsVisible = true;
        if (m_bars != null)
        {
            m_bars.SetActive(true);
            if (m_manaFill != null)
                m_manaFill.gameObject.SetActive(true);
        }
    }

    public void HideBars()
    {
        m_barsVisible = false;
        if (m_bars != null)
            m_bars.SetActive(false);
    }

    public void HideManaBar()
    {
        if (m_manaFill != null)
            m_manaFill.gameObject.SetActive(false);
    }

    public bool IsBarVisible()
    {
        return m_barsVisible && m_bars != null && m_bars.activeSelf && m_manaFill != null && m_manaFill.gameObject.activeSelf;
    }

    void LateUpdate()
    {
        Vector3 center = Vector3.zero;
        int count = 0;
        float life = 0f;
        float lifeMax = 0f;
        foreach (HeroView unit in Units)
        {
            if (unit == null)
                continue;
            center += unit.transform.position;
            count++;
            life += Mathf.Max(0f, unit.LifeDisplayed);
            lifeMax += unit.LifeMax;
        }
        if (count > 0)
            transform.position = center / count;

        if (AttachedObject != null)
            AttachedObject.transform.position = transform.position;
        if (m_lifeFill != null)
            m_lifeFill.localScale = new Vector3(lifeMax > 0f ? life / lifeMax : 0f, 1f, 1f);
        UpdateMana();
    }

    void OnDestroy()
    {
        if (m_case != null && m_case.CurrentGroup == this)
            m_case.CurrentGroup = null;
        foreach (HeroView unit in Units)
        {
            if (unit != null)
                Destroy(unit.gameObject);
        }
    }

    #endregion
}
