/*
 * Drives one enemy in combat: Initialize builds its data, life and visual from the enemy type,
 * InitializeScene creates the AI, and StartFight keeps the AI's sequence root for pausing. Stun,
 * UnStun and UpdateGameplay share a nullable timer and a counter that shortens repeated stuns. At
 * zero life, death runs at once or after KeepAlive clears, then plays a death action or a tween
 * fallback before marking the unit destroyable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class EnemyView : UnitView
{
    public EnemyInformation Informations;

    /// <summary>
    /// When true at the moment life reaches zero, OnLifeZero defers Kill until this is cleared;
    /// WaitToKill polls it every frame.
    /// </summary>
    public bool KeepAlive = false;

    /// <summary>
    /// Board cell this enemy occupies; Kill hands it back to AIManager through UnLockCell.
    /// </summary>
    public int CurrentCell = 0;

    bool m_attackable = false;

    Coroutine m_stunRoutine;
    /// <summary>
    /// Counts protected stuns since the last reset; each one shortens the next protected stun, and
    /// StunProtectionDown zeroes it after a quiet period held in m_stunRoutine.
    /// </summary>
    int m_stunLockProtection = 0;

    BaseAI m_ai;

    UnitShaker m_unitShaker;

    List<ColorModifier> m_bodies = new List<ColorModifier>();

    SequentialRoot m_aiRoot;
    /// <summary>
    /// Remaining stun seconds, or null when not stunned; UpdateGameplay counts it down and calls
    /// UnStun once it reaches zero.
    /// </summary>
    float? m_stunTimer = null;
    GameObject m_stunFx;

    [HideInInspector]
    public bool HasShield = false;

    public bool IsAlive
    {
        get { return m_isAlive; }
        set { m_isAlive = value; }
    }
    public override float LifeMax
    {
        get
        {
            return Informations.LifeMax;
        }
        set
        {
            Informations.LifeMax = value;
        }
    }

    [HideInInspector]
    public bool Attackable
    {
        get
        {
            return m_attackable;
        }

        set
        {
            m_attackable = value;
        }
    }

    public BaseAI GetAI()
    {
        return m_ai;
    }

    EnemyVisual m_visual;
    public EnemyVisual Visual
    {
        get
        {
            return m_visual;
        }

    }

    [HideInInspector]
    public bool RequestPause;
    [HideInInspector]
    public bool IsInitialized;

    /// <summary>
    /// Builds the AI named by Informations.EnemyAi, so Initialize has to run first; StartFight and
    /// the stun methods use the AI created here.
    /// </summary>
    internal void InitializeScene()
    {
        m_ai = AIFactory.GetAI(Informations.EnemyAi, this);
        m_ai.SetInitialized(IsInitialized);
        m_ai.InitializeScene();
    }

    internal void InitializeScene(SpecialGameplayType specialGameplay)
    {
        m_ai = AIFactory.GetAI(Informations.EnemyAi, this);
        m_ai.SetInitialized(IsInitialized);
        m_ai.InitializeScene(specialGameplay);
    }

    internal void HarderFightMoreDamage(bool state)
    {
        if (m_ai != null)
            m_ai.SetMoreDamage(state);
    }

    /// <summary>
    /// Keeps the sequence root the AI returns; PauseAI, Stun and IsPaused all act on that root.
    /// </summary>
    public void StartFight()
    {
        Attackable = true;
        m_unitShaker = GetComponentInChildren<UnitShaker>();
        m_unitShaker.Target = SpriteRenderer.transform;

        m_aiRoot = m_ai.StartFight();
    }

    /// <summary>
    /// Runs a supplied coroutine as the AI sequence, keyed by this object's instance ID; unlike
    /// StartFight it leaves Attackable unchanged.
    /// </summary>
    public void StartFightDebug(IEnumerator aiAction)
    {
        m_unitShaker = GetComponentInChildren<UnitShaker>();
        m_unitShaker.Target = SpriteRenderer.transform;
        m_ai.BeforeStart();
        m_aiRoot = SequentialManager.Instance.PlaySequence("AI" + this.GetInstanceID(), aiAction);
    }

    internal void Initialize(EnemyType type)
    {
        if (!EnemyInformations.Instance.EnemiesDic.ContainsKey(type))
            Debug.LogError("CANT FIND " + type);

        EnemyData data = EnemyInformations.Instance.EnemiesDic[type];

        Informations = new EnemyInformation(data);

        // Life is only set when a MainGameplay instance exists; max life is the stat value scaled
        // by the health modifier, e.g. 100 × 1.5 gives 150, and the enemy starts full.
        if (MainGameplay.Instance != null)
        {
            LifeMax = MainGameplay.Instance.Datas.GetStatValue(data.Life) * MainGameplay.Instance.GetEnemyHealthModifier();
            Informations.LifeMax = LifeMax;
            Life = Informations.LifeMax;
        }

        // The visual is parented at the local origin, and its sprite renderer becomes this unit's
        // renderer and the hit-flash target.
        GameObject visualInstance = GameObject.Instantiate(data.GetOrLoadVisual());
        visualInstance.transform.SetParent(this.transform);
        visualInstance.transform.localPosition = Vector3.zero;
        SpriteRenderer = visualInstance.GetComponent<ActorView>().SpriteRenderer;
        GetComponent<ColorModifier>().SpriteRenderer = SpriteRenderer;
        m_visual = visualInstance.GetComponent<EnemyVisual>();

        // Time 0 hides the shadow at once for visuals that disable it.
        if (!m_visual.ShowShadow)
            HideShadow(0f);

        // Collected after the visual exists so Stun and Kill also toggle its actor views.
        m_actors = GetComponentsInChildren<ActorView>();

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_spawn_01");

        if (m_visual.SoundSpawn != string.Empty)
            SoundsManager.PlaySound(m_visual.SoundSpawn);
    }

    public override void UpdateGameplay()
    {
        if (m_stunTimer != null)
        {
            m_stunTimer -= Time.deltaTime;

            if (m_stunTimer != null && m_stunTimer <= 0)
            {
                UnStun();
            }
        }
    }

    protected override void LateUpdateInternal()
    {
        SpriteRenderer.sortingOrder = GraphicsTool.GetSorting(this.transform.position) + m_visual.SortOffset;
    }

    public void Attack()
    {
        m_actor.PlayAction("Attack");
    }

    internal void PlayAction(string actionName, bool reversed = false)
    {
        m_actor.PlayAction(actionName, reversed);
    }

    internal float GetActionDuration(string actionName)
    {
        return m_actor.GetActionDuration(actionName);
    }

    public bool IsPlayingAction()
    {
        return m_actor.CurrentAction != null;
    }

    public bool IsPlayingAction(string name)
    {
        if (m_actor.CurrentAction != null)
            return (m_actor.CurrentAction.Definition.Name == name);
        return false;
    }

    protected override bool CanBeHit(float damage)
    {
        return !HasShield;
    }

    public void AddBodies(List<ColorModifier> bodies)
    {
        m_bodies.AddRange(bodies);
    }

    protected override void HitInternal(float damage)
    {
        // Text spawns 0.25 above the enemy with up to 0.1 of random jitter, and damage is
        // truncated, so 12.7 shows as -12.
        Vector3 randomNoise = UnityEngine.Random.insideUnitCircle * 0.1f + new Vector2(0, 0.25f);
        MainGameplayUI.Instance.AddTextFeedback(transform.position + randomNoise, "-" + (int)damage, Color.red, new Vector3(1f, 1f, 1f), false, 0.2f);
        StartCoroutine(HitColor());
    }

    internal void SetState(string state)
    {
        m_actor.SetState(state);
    }

    /// <summary>
    /// Flashes the enemy and every registered body for 0.1 seconds; null entries are skipped.
    /// </summary>
    IEnumerator HitColor()
    {
        GetComponent<ColorModifier>().Begin();
        foreach (ColorModifier body in m_bodies)
        {
            if(body != null)
                body.Begin();
        }

        yield return new WaitForSeconds(0.1f);

        GetComponent<ColorModifier>().End();
        foreach (ColorModifier body in m_bodies)
        {
            if (body != null)
                body.End();
        }
    }

    /// <summary>
    /// Clears the stun timer so UpdateGameplay cannot call UnStun mid-death, and re-enables actor
    /// views a stun disabled so the death action can play.
    /// </summary>
    void Kill()
    {
        AIManager.Instance.UnLockCell(CurrentCell);
        m_stunTimer = null;
        foreach (ActorView v in m_actors)
            v.enabled = true;
        StartCoroutine(KillEnumerator());
        HideShadow();

        if (m_stunFx != null)
        {
            Destroy(m_stunFx);
        }
    }

    /// <summary>
    /// Plays the Death action and waits for it when the actor has one; otherwise tweens a white
    /// flash, a small hop, then a shrink, fade and drift over about 0.9 seconds. Both paths end by
    /// setting m_canBeDestroyed.
    /// </summary>
    IEnumerator KillEnumerator()
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_death_01");

        if (m_visual.SoundDeath != string.Empty)
            SoundsManager.PlaySound(m_visual.SoundDeath);

        if (m_actor.HasAction("Death"))
        {
            m_actor.PlayAction("Death");
            m_actor.SetState("Dead");

            while (m_actor.IsActionPlaying())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            LeanTween.color(SpriteRenderer.gameObject, Color.white, 0.3f);
            LeanTween.moveY(SpriteRenderer.gameObject, SpriteRenderer.transform.position.y + 0.055f, 0.1f);
            LeanTween.moveY(SpriteRenderer.gameObject, SpriteRenderer.transform.position.y, 0.1f).setDelay(0.1f);
            yield return new WaitForSeconds(0.4f);
            LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEaseInBounce();
            LeanTween.color(SpriteRenderer.gameObject, new Color(1f, 1f, 1f, 0f), 0.5f);
            LeanTween.moveY(SpriteRenderer.gameObject, SpriteRenderer.transform.position.y + 0.6f, 0.5f).setEaseInOutCubic();
            LeanTween.moveX(SpriteRenderer.gameObject, SpriteRenderer.transform.position.x + 0.15f, 0.5f).setEaseInOutQuad();
            yield return new WaitForSeconds(0.5f);
        }

        m_canBeDestroyed = true;
    }

    Coroutine m_waitToKillRoutine;

    /// <summary>
    /// Any earlier deferred kill is stopped first so at most one WaitToKill runs.
    /// </summary>
    protected override void OnLifeZero()
    {
        if (m_stunFx != null)
        {
            Destroy(m_stunFx);
        }

        if (m_waitToKillRoutine != null)
        {
            StopCoroutine(m_waitToKillRoutine);
        }

        if (!KeepAlive)
        {
            Kill();
        }
        else
        {
            m_waitToKillRoutine = StartCoroutine(WaitToKill());
        }
    }

    IEnumerator WaitToKill()
    {
        while (KeepAlive)
        {
            yield return new WaitForEndOfFrame();
        }
        Kill();
    }

    public void SetKeepAlive(bool keepAlive)
    {
        KeepAlive = keepAlive;
    }

    public void ShowShadow(float time = 0.6f)
    {
        if (SpriteRendererShadow != null)
            LeanTween.alpha(SpriteRendererShadow.gameObject, 1, time);
    }

    public void HideShadow(float time = 0.6f)
    {
        if (SpriteRendererShadow != null)
        {
            LeanTween.alpha(SpriteRendererShadow.gameObject, 0, time);
        }
        else
        {
            Debug.Log("No Shadow Found");
        }
    }

    ActorView[] m_actors;
    /// <summary>
    /// Disables actor views and pauses the AI, then places one reused stun effect at StunPosition,
    /// or 0.25 above the enemy without a visual; StunEnumerator decides the duration.
    /// </summary>
    public void Stun(float time, bool stunProtection = true)
    {
        MainGameplayUI.Instance.AddTextFeedback(transform.position, "STUN", Color.red, new Vector3(1.0f, 1.0f, 1.0f), true, 0.15f);

        foreach (ActorView v in m_actors)
            v.enabled = false;

        m_ai.OnPause();

        if (m_stunFx == null)
            m_stunFx = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.StunFX);
        if (m_visual != null)
            m_stunFx.transform.position = m_visual.StunPosition.position;
        else
            m_stunFx.transform.position = transform.position + new Vector3(0, 0.25f, 0);
        StartCoroutine(StunEnumerator(time, stunProtection));
    }

    /// <summary>
    /// Stopping the pending StunProtectionDown keeps the counter from resetting while stuns keep
    /// landing.
    /// </summary>
    IEnumerator StunEnumerator(float time, bool stunProtection)
    {
        if (m_stunRoutine != null)
        {
            StopCoroutine(m_stunRoutine);
        }

        // Each earlier protected stun multiplies time by StunSpamReduction percent: 2 s with 50
        // and a count of 2 gives 0.5 s, and the count becomes 3.
        if (stunProtection)
        {
            for (int i = 0; i < m_stunLockProtection; i++)
            {
                time = time * MainGameplay.Instance.Datas.StunSpamReduction / 100.0f;
            }

            m_stunLockProtection++;
        }

        // Already stunned: the new duration replaces the remaining time and no second pause is
        // requested.
        if (m_stunTimer != null)
        {
            m_stunTimer = time;
            yield break;
        }

        // Waits until the root reports paused, there is no root, or UnPauseAI clears RequestPause;
        // the timer only starts if the enemy is still alive.
        RequestPause = true;
        while (m_aiRoot != null && !m_aiRoot.Paused && RequestPause)
        {
            yield return new WaitForEndOfFrame();
        }

        if (Life > 0)
            m_stunTimer = time;

    }

    /// <summary>
    /// Reverses Stun: resumes root and AI, re-enables actor views, removes the effect, clears the
    /// timer, then schedules the counter reset.
    /// </summary>
    public void UnStun()
    {
        if (m_aiRoot != null)
        {
            m_aiRoot.Paused = false;
        }
        m_ai.OnResume();
        foreach (ActorView v in m_actors)
            v.enabled = true;

        if (m_stunFx != null)
        {
            Destroy(m_stunFx);
        }

        m_stunTimer = null;

        m_stunRoutine = StartCoroutine(StunProtectionDown());
    }

    public IEnumerator StunProtectionDown()
    {
        // Resets the repeat-stun counter after StunSpamReductionTimer seconds unless a new stun
        // stops this routine first.
        yield return new WaitForSeconds(MainGameplay.Instance.Datas.StunSpamReductionTimer);
        m_stunLockProtection = 0;
    }

    public void PauseAI()
    {
        if (m_aiRoot != null)
        {
            m_aiRoot.Paused = true;
        }
    }

    public void UnPauseAI()
    {
        if (m_aiRoot != null)
        {
            m_aiRoot.Paused = false;
        }
        RequestPause = false;
    }

    public bool IsPaused()
    {
        if (m_aiRoot == null)
            return false;

        return m_aiRoot.Paused;
    }

    public void OnGameplayEvent(BaseGameplayEvent gameplayEvent)
    {
        m_ai.OnGameplayEvent(gameplayEvent);
    }
}
