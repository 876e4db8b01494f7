/*
 * Drives one enemy's fight script and the board setup around it. InitializeScene places bushes,
 * barriers, buttons or a shield door by gameplay type. StartFight then runs a coroutine that
 * repeatedly picks a weighted random sequence of actions and plays it. Each action goes through
 * ExecuteAIAction, which routes it to jump helpers or to virtual attack hooks that subclasses
 * override. Every loop and wait checks the enemy's pause request between steps. Random picks are
 * drawn from pools of case indices that FillAvailableCases refills after each wave, so a wave does
 * not repeat a case until its pool runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BaseAI
{
    public List<AISequenceActions> ListActions;
    /// <summary>
    /// Door shown in front of the enemy. It is set only by InitializeButtons or
    /// InitializeBombableDoor. While it is null, button and explosion events leave the shield
    /// alone.
    /// </summary>
    protected ActorView m_shieldDoor;

    /// <summary>
    /// Scratch list shared by the random-case helpers and JumpToHero. Each of them clears it before
    /// filling it, so its contents only hold until the next such call.
    /// </summary>
    private List<int> m_randomCases = new List<int>();
    /// <summary>
    /// Pool of board cases 0..8 for AttackCaseRnd, drawn without replacement.
    /// </summary>
    private List<int> m_availableCases = new List<int>();
    /// <summary>
    /// Pool of around-board indices 0..11 for AttackAroundRandom, drawn without replacement.
    /// </summary>
    private List<int> m_availableRandArounds = new List<int>();
    /// <summary>
    /// Board indices of occupied cases, filled in board order by SetHeroCases, with -1 in unused
    /// slots. It has room for five groups.
    /// </summary>
    private int[]     m_heroCases = new int[5];

    /// <summary>
    /// When true, ExecuteAIAction leaves the enemy's keep-alive flag untouched.
    /// </summary>
    protected bool       m_specialDeath;
    protected HeroGroupView m_target;
    protected EnemyView  m_enemy;
    protected Vector3    m_startPosition;
    protected bool       m_isInitialized;
    /// <summary>
    /// While true, PlayAction stops a sequence early once life falls to m_lifeThreshold, and then
    /// clears the flag.
    /// </summary>
    protected bool       m_cancelEarly;
    protected bool       m_moreDamage;
    /// <summary>
    /// Life value at which PhaseAIBehavior switches from phase 1 to phase 2.
    /// </summary>
    protected int        m_lifeThreshold;

    /// <summary>
    /// Floor buttons created by InitializeButtons. It is null for every other gameplay type.
    /// </summary>
    private List<BaseBoardItem> m_gameplayButtons;

    private List<AISequenceActions> m_actionsPhase1 = new List<AISequenceActions>();
    private List<AISequenceActions> m_actionsPhase2 = new List<AISequenceActions>();
    private AISequenceActions       m_actionsStartPhase1;
    private AISequenceActions       m_actionsStartPhase2;

    public List<AISequenceActions> ActionsPhase1 { get { return m_actionsPhase1; } }
    public List<AISequenceActions> ActionsPhase2 { get { return m_actionsPhase2; } }
    public AISequenceActions ActionsStartPhase1 { get { return m_actionsStartPhase1; } set { m_actionsStartPhase1 = value; } }
    public AISequenceActions ActionsStartPhase2 { get { return m_actionsStartPhase2; } }

    /// <summary>
    /// Fills the case pools at once, so random attacks can draw from them before the first wave
    /// ends.
    /// </summary>
    public BaseAI(EnemyView enemy)
    {
        m_enemy = enemy;
        this.FillAvailableCases();
    }

    public void SetMoreDamage(bool state)
    {
        m_moreDamage = state;
    }

    public void InitializeScene()
    {
        var type = m_enemy.Informations.SpecialGameplayType;
        InitializeScene(type);
    }

    /// <summary>
    /// The order matters: board items are placed first, environment and board height are set on the
    /// first initialization only, the subclass hook runs next, and hero destinations are refreshed
    /// last so they use the final board height.
    /// </summary>
    public void InitializeScene(SpecialGameplayType type)
    {
        // Exception for random barrier
        if (type == SpecialGameplayType.Barrier_Random)
        {
            // Range(0, 3) with integers yields 0, 1 or 2, so 0 and 2 both give Barrier_10_5_6 and
            // 1 gives Barrier_10_8_1. Barrier_10_5_6 therefore comes up two times in three.
            var rnd = UnityEngine.Random.Range(0, 3);
            if (rnd == 0)
                type = SpecialGameplayType.Barrier_10_5_6;
            else if (rnd == 1)
                type = SpecialGameplayType.Barrier_10_8_1;
            else if (rnd == 2)
                type = SpecialGameplayType.Barrier_10_5_6;
            else if (rnd == 3)
                type = SpecialGameplayType.Barrier_5_3_1;
            else
                type = SpecialGameplayType.Barrier_10_5_6;
        }

        if (type == SpecialGameplayType.BombeableDoor) InitializeBombableDoor();
        else if (type == SpecialGameplayType.ButtonsDoor) InitializeButtons();
        else if (type == SpecialGameplayType.Bush0_3_6)
        {
            // Each bush takes a board case index from 0 to 8. A hero group standing there is moved
            // to a free case.
            CreateBlockableBoardItem(0);
            CreateBlockableBoardItem(3);
            CreateBlockableBoardItem(6);
        }
        else if (type == SpecialGameplayType.Bush1_7)
        {
            CreateBlockableBoardItem(1);
            CreateBlockableBoardItem(7);
        }
        else if (type == SpecialGameplayType.Bush3_5)
        {
            CreateBlockableBoardItem(5);
            CreateBlockableBoardItem(3);
        }
        else if (type == SpecialGameplayType.Bush4)
        {
            CreateBlockableBoardItem(4);
        }
        else if (type == SpecialGameplayType.Bush4_3)
        {
            CreateBlockableBoardItem(4);
            CreateBlockableBoardItem(3);
        }
        else if (type == SpecialGameplayType.Bush5)
        {
            CreateBlockableBoardItem(5);
        }
        else if (type == SpecialGameplayType.Bush5_0_6)
        {
            CreateBlockableBoardItem(5);
            CreateBlockableBoardItem(0);
            CreateBlockableBoardItem(6);
        }
        else if (type == SpecialGameplayType.Barrier_10_5_6)
        {
            // Barriers take intercase indices, which are a separate numbering from board cases.
            CreateBarrier(10);
            CreateBarrier(5);
            CreateBarrier(6);
        }
        else if (type == SpecialGameplayType.Barrier_10_8_1)
        {
            CreateBarrier(10);
            CreateBarrier(8);
            CreateBarrier(1);
        }
        else if (type == SpecialGameplayType.Barrier_2_3_9)
        {
            CreateBarrier(2);
            CreateBarrier(3);
            CreateBarrier(9);
        }
        else if (type == SpecialGameplayType.Barrier_5_3_1)
        {
            CreateBarrier(5);
            CreateBarrier(3);
            CreateBarrier(1);
        }
        else if (type == SpecialGameplayType.Bush_3)
        {
            CreateBlockableBoardItem(3);
        }

        // Environment changes and the board height reset happen only while the AI is not marked
        // initialized through SetInitialized.
        if (m_isInitialized == false)
        {
            if (type == SpecialGameplayType.ExclusiveEnvironment) MainGameplay.Instance.GameHistory.SetExclusiveEnvironment();
            if (m_enemy.Informations.WorldEnvironmentIndex != -1)
            {
                MainGameplay.Instance.GameHistory.SetEnvironmentByIndex(m_enemy.Informations.WorldEnvironmentIndex);
            }

            MainGameplay.Instance.Board.transform.SetLocalY(0f);
        }

        InitializeSceneInternal();

        // update the element position
        foreach (var heroGroup in MainGameplay.Instance.PlayerGroups)
        {
            // Heroes re-target their positions relative to the board's current local Y. This keeps
            // them aligned after the board was moved to 0 above or by InitializeSceneInternal.
            heroGroup.SetDestinationsWithOffset(MainGameplay.Instance.Board.transform.localPosition.y);
        }
        // Subclass hook, called after all scene objects exist.
        BackstageInitialisation();
    }

    /// <summary>
    /// Gives every board case a lava effect. Cases that already hold one are skipped, so calling
    /// this again adds no duplicates. Each new effect is registered with the current event.
    /// </summary>
    protected void InitializeLavaBoard()
    {
        foreach (var b in MainGameplay.Instance.Board.Cases)
        {
            if (b.CurrentEffectOnTile as LavaCaseEffect != null) continue;
            var effect = ResourcesManager.Instance.Instantiate<LavaCaseEffect>(ResourcesCollection.Fight, ResourcesFight.LavaCaseEffect);
            b.SetCaseEffect(effect);
            AddGameplayGameObject(effect.gameObject);
        }
    }

    /// <summary>
    /// Binds each lava effect to its case and applies it to whatever group stands there. The loop
    /// stops at the first case without a lava effect, so the cases after it are not processed.
    /// </summary>
    protected void InitializeLavaBoardGroup()
    {
        foreach (var b in MainGameplay.Instance.Board.Cases)
        {
            var effect = b.CurrentEffectOnTile as LavaCaseEffect;
            if (effect == null) break;
            effect.SetCase(b);
            effect.OnEnter(b.CurrentGroup);
        }
    }

    /// <summary>
    /// Subclass hook for extra scene setup. It runs inside InitializeScene before hero positions
    /// are refreshed.
    /// </summary>
    protected virtual void InitializeSceneInternal()
    {

    }

    /// <summary>
    /// When a subclass returns true, AttackCaseRnd picks a random empty case instead of drawing
    /// from the case pool.
    /// </summary>
    protected virtual bool FreeCaseOnly()
    {
        return false;
    }

    /// <summary>
    /// When a subclass returns false, around indices 8 and 6 are remapped to 0 and 2 in the random
    /// and vertical around attacks.
    /// </summary>
    protected virtual bool CanAttackAroundFromTop()
    {
        return true;
    }

    /// <summary>
    /// BeforeStart runs synchronously before the coroutine is queued. The sequence name includes
    /// the enemy's instance id, which keeps each enemy's sequence separate.
    /// </summary>
    public SequentialRoot StartFight()
    {
        BeforeStart();
        return SequentialManager.Instance.PlaySequence("AI" + m_enemy.GetInstanceID(), Start());
    }

    public virtual void BeforeStart()
    {
    }

    public virtual void BackstageInitialisation()
    {
    }

    /// <summary>
    /// Default script: a single phase built from ListActions. Subclasses may override it to call
    /// PhaseAIBehavior instead.
    /// </summary>
    protected virtual IEnumerator Start()
    {
        yield return DefaultAIBehavior(ListActions);
    }

    /// <summary>
    /// Sorts the actions first. RandomPhase1 and RandomPhase1_2 join the random pool and Start1
    /// becomes the opening sequence. Other types are ignored. Because the lists are fields and are
    /// only added to, running this twice would add the same actions again.
    /// </summary>
    protected IEnumerator DefaultAIBehavior(List<AISequenceActions> listActions)
    {
        foreach (var action in listActions)
        {
            if (action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1 || action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1_2)
            {
                m_actionsPhase1.Add(action);
            }
            else if (action.SequenceType == AISequenceActions.AISequenceType.Start1)
            {
                m_actionsStartPhase1 = action;
            }
        }

        if (m_actionsStartPhase1 != null)
        {
            yield return PlayAction(m_actionsStartPhase1);
        }

        // The total weight is computed once, because the pool does not change during the loop.
        var totalWeight = GetTotalWeight(m_actionsPhase1);
        while (m_enemy.IsAlive)
        {
            // The pause request is consumed here, then the loop spins a frame at a time until the
            // enemy resumes. No sequence starts while paused.
            if (m_enemy.RequestPause)
            {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
            }
            while (m_enemy.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            // The target is re-chosen before each sequence, so jump and attack helpers act on the
            // current frontmost hero.
            m_target = GetTarget();

            var squence = GetWeightedRandomSequence(m_actionsPhase1, totalWeight);
            yield return PlayAction(squence);

            // The gap between sequences is the enemy's wave delay plus the global bonus. Both
            // pools are then refilled for the next wave.
            yield return new WaitForSeconds(m_enemy.Informations.WaveDelay + MainGameplay.Instance.EnemyWaveDelayBonus);
            FillAvailableCases();
        }

        // The death routine runs only after IsAlive turns false, and Clean runs after it.
        yield return DeathRoutine();
        Clean();
    }

    /// <summary>
    /// Two-phase script. A RandomPhase1_2 action is added to both pools. Phase 1 runs while life is
    /// above pct percent of max life. For example, LifeMax 400 with pct 50 gives a threshold of
    /// 200, so phase 2 starts once life is 200 or less. With boss set, a sound and Phase2Enumerator
    /// play between the phases.
    /// </summary>
    protected IEnumerator PhaseAIBehavior(List<AISequenceActions> listActions, int pct = 50, bool boss = false)
    {
        foreach (var action in listActions)
        {
            if (action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1 || action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1_2)
            {
                m_actionsPhase1.Add(action);
            }
            if (action.SequenceType == AISequenceActions.AISequenceType.RandomPhase2 || action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1_2)
            {
                m_actionsPhase2.Add(action);
            }

            if (action.SequenceType == AISequenceActions.AISequenceType.Start1)
            {
                m_actionsStartPhase1 = action;
            }

            if (action.SequenceType == AISequenceActions.AISequenceType.Start2)
            {
                m_actionsStartPhase2 = action;
            }
        }

        // The threshold is fixed here from LifeMax. Later changes to max life do not move it.
        m_lifeThreshold = GetLifePercentage(pct);

        if (m_actionsStartPhase1 != null)
        {
            yield return PlayAction(m_actionsStartPhase1);
        }

        var totalWeight = GetTotalWeight(m_actionsPhase1);
        // The condition is checked only between sequences. A sequence that drops life below the
        // threshold finishes first, unless m_cancelEarly cuts it short in PlayAction.
        while (m_enemy.Life > m_lifeThreshold)
        {
            if (m_enemy.RequestPause)
            {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
            }
            while (m_enemy.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            m_target = GetTarget();

            var squence = GetWeightedRandomSequence(m_actionsPhase1, totalWeight);
            yield return PlayAction(squence);

            yield return new WaitForSeconds(m_enemy.Informations.WaveDelay + MainGameplay.Instance.EnemyWaveDelayBonus);
            FillAvailableCases();
        }

        if (boss == true)
        {
            SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_BossPhaseChange_01");

            // Phase2Enumerator also clears m_cancelEarly, so an early cancel left pending from
            // phase 1 cannot cut a phase 2 sequence short.
            yield return Phase2Enumerator();
        }

        // The Start2 opening plays whether or not boss is set.
        if (m_actionsStartPhase2 != null)
        {
            yield return PlayAction(m_actionsStartPhase2);
        }

        // Recomputed for the phase 2 pool. Phase 2 then loops until death, like DefaultAIBehavior.
        totalWeight = GetTotalWeight(m_actionsPhase2);

        while (m_enemy.IsAlive)
        {
            if (m_enemy.RequestPause)
            {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
            }
            while (m_enemy.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            m_target = GetTarget();

            var squence = GetWeightedRandomSequence(m_actionsPhase2, totalWeight);
            yield return PlayAction(squence);

            yield return new WaitForSeconds(m_enemy.Informations.WaveDelay + MainGameplay.Instance.EnemyWaveDelayBonus);
            FillAvailableCases();
        }

        yield return DeathRoutine();
        Clean();
    }

    /// <summary>
    /// Freezes the fight for five seconds in total: the warning object shows for two seconds, is
    /// destroyed, and three more seconds pass before the fight resumes.
    /// </summary>
    protected virtual IEnumerator Phase2Enumerator()
    {
        m_cancelEarly = false;

        MainGameplay.Instance.PauseFight();
        var warningGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Phase2);
        yield return new WaitForSeconds(2f);
        UnityEngine.Object.Destroy(warningGo);
        yield return new WaitForSeconds(3f);
        MainGameplay.Instance.ResumeFight();
    }

    /// <summary>
    /// Plays one sequence step by step. Before each step it checks for an early cancel and then for
    /// a pause. After each step it stops at once if the enemy died, so no further steps run after
    /// death.
    /// </summary>
    public IEnumerator PlayAction(AISequenceActions actions)
    {
        foreach (var action in actions.List)
        {
            if (m_cancelEarly && m_enemy.Life <= m_lifeThreshold)
            {
                m_cancelEarly = false;
                break;
            }

            if (m_enemy.RequestPause)
            {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
            }
            while (m_enemy.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            yield return ExecuteAIAction(action);

            if (m_enemy.IsAlive == false) break;
        }
    }

    internal virtual IEnumerator DeathRoutine()
    {
        yield break;
    }

    public virtual void Clean()
    {

    }

    /// <summary>
    /// Roulette selection. A value in [0, totalWeight] falls through the sequences in list order.
    /// Example: weights 2, 0, 3 give a total of 5, and a roll of 3.5 skips the first (3.5 &gt; 2,
    /// leaving 1.5), skips the zero weight, and returns the third (1.5 &lt;= 3). Weights near zero
    /// are never chosen. The method returns null if nothing matches, such as an empty list.
    /// </summary>
    public AISequenceActions GetWeightedRandomSequence(List<AISequenceActions> sequences, float totalWeight)
    {
        var randValue = UnityEngine.Random.Range(0f, totalWeight);
        foreach (var seq in sequences)
        {
            if (Mathf.Abs(seq.Weight) < 0.001f) continue;
            if (randValue <= seq.Weight)
                return seq;
            randValue -= seq.Weight;
        }
        return null;
    }

    /// <summary>
    /// Plain sum of weights, zero weights included. It must match the list passed to
    /// GetWeightedRandomSequence, or the roll range will be wrong.
    /// </summary>
    public float GetTotalWeight(List<AISequenceActions> sequences)
    {
        float totalWeight = 0f;
        foreach (var seq in sequences)
        {
            totalWeight += seq.Weight;
        }
        return totalWeight;
    }

    /// <summary>
    /// Spawns a bullet at the enemy's position shifted vertically by offsetY, which defaults to 0.2
    /// below. The caller gets it back to set anything else.
    /// </summary>
    protected Bullet ThrowBullet(ResourcesFight bulletResource, int damage, Vector2 direction, float offsetY = -0.2f)
    {
        Bullet bullet = ResourcesManager.Instance.Instantiate<Bullet>(ResourcesCollection.Fight, bulletResource);
        bullet.Damage = damage;
        bullet.Direction = direction;
        bullet.transform.position = m_enemy.transform.position + new Vector3(0f, offsetY, 0f);
        return bullet;
    }

    /// <summary>
    /// If there is no target yet, one is picked and the method returns without moving, so the jump
    /// happens on a later call. Otherwise the sprite hops 1 unit up for 0.15 s and back down over
    /// 0.1 s. The body moves to the target's column only if AIManager reports that column free.
    /// </summary>
    protected IEnumerator JumpToXTarget(float jumpDuration = 0.25f)
    {

        if (m_target == null)
        {
            m_target = GetTarget();
            yield break;
        }

        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.SpriteRenderer.transform.position.y + 1f, 0.15f);
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.SpriteRenderer.transform.position.y, 0.1f).setDelay(0.15f);

        if (AIManager.Instance.IsCellFree(m_target.GetCase().X))
        {
            // The new cell is locked before the old one is released, and CurrentCell is updated so
            // later jumps unlock the right cell.
            AIManager.Instance.LockCell(m_target.GetCase().X);
            AIManager.Instance.UnLockCell(m_enemy.CurrentCell);
            m_enemy.CurrentCell = m_target.GetCase().X;
            LeanTween.moveX(m_enemy.gameObject, m_target.GetCase().transform.position.x, jumpDuration);
        }

        BaseGameEvent.ShakeCameraLittle(0.2f);

        yield break;
    }

    /// <summary>
    /// Jumps to column x of the front row (Y 0). It does nothing when x is not free. It uses the
    /// same hop, lock and unlock order as JumpToXTarget, plus a camera shake and jump sounds.
    /// </summary>
    protected virtual IEnumerator JumpToX(int x, float jumpDuration = 0.25f)
    {
        if (m_enemy == null)
        {
            yield break;
        }
        if (!AIManager.Instance.IsCellFree(x))
        {
            yield break;
        }
        var gameplayPosition = MainGameplay.Instance.Board.GetCaseAt(x, 0);

        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.SpriteRenderer.transform.position.y + 1f, 0.15f);
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.SpriteRenderer.transform.position.y, 0.1f).setDelay(0.15f);

        AIManager.Instance.LockCell(x);
        AIManager.Instance.UnLockCell(m_enemy.CurrentCell);
        m_enemy.CurrentCell = x;
        LeanTween.moveX(m_enemy.gameObject, gameplayPosition.transform.position.x, jumpDuration);
        BaseGameEvent.ShakeCameraLittle(jumpDuration);

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_jump_01");

        // A visual-specific jump sound plays on top of the generic one when the visual defines
        // one.
        if (m_enemy.Visual.SoundJump != string.Empty) SoundsManager.PlaySound(m_enemy.Visual.SoundJump);

        yield break;
    }

    /// <summary>
    /// Picks a random free enemy column in line with a hero. Board indices 0-2 map to column 0, 3-5
    /// to column 1 and 6-8 to column 2. For example, heroes on cases 1 and 4 with columns 0 and 1
    /// free give candidates [0, 1]. Two heroes in the same column add that column twice and double
    /// its chance.
    /// </summary>
    protected virtual IEnumerator JumpToHero(float jumpDuration = 0.25f, bool target = false)
    {
        if (m_enemy == null)
        {
            yield break;
        }
        SetHeroCases();
        this.m_randomCases.Clear();
        var caseIndexes = new List<int>();

        var col = -1;
        foreach (var index in m_heroCases)
        {
            if (index == -1)
            {
                continue;
            }
            if (index < 3)
            {
                col = 0;
            }
            else if (index < 6)
            {
                col = 1;
            }
            else
            {
                col = 2;
            }
            if (AIManager.Instance.IsCellFree(col))
            {
                m_randomCases.Add(col);
                caseIndexes.Add(index);
            }
        }

        // There is no jump when every hero column is occupied or no hero is on the board.
        if (this.m_randomCases.Count == 0)
        {
            yield break;
        }

        // The same random index selects both the hero case, for the target marker, and its column,
        // so the marker shows over the hero that caused the jump.
        var rnd = UnityEngine.Random.Range(0, this.m_randomCases.Count);

        if (target)
        {
            CreateTarget(MainGameplay.Instance.Board.Cases[caseIndexes[rnd]].transform.position, ResourcesFight.TargetAnimation, 1f);
        }

        rnd = this.m_randomCases[rnd];

        var boardCase = MainGameplay.Instance.Board.GetCaseAt(rnd, 0);

        yield return JumpToX(boardCase.X, 0.25f);
    }

    protected virtual IEnumerator AttackInterCase(int index)
    {
        yield break;
    }

    /// <summary>
    /// Hops the sprite and moves the body in X and Y to the case. Unlike JumpToX, it sets
    /// CurrentCell without locking or unlocking cells in AIManager.
    /// </summary>
    protected IEnumerator JumpToCase(BoardCase boardCase)
    {
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 1f, 0.15f);
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0f, 0.1f).setDelay(0.15f);
        m_enemy.CurrentCell = boardCase.X;
        LeanTween.moveX(m_enemy.gameObject, boardCase.transform.position.x, 0.25f);
        LeanTween.moveY(m_enemy.gameObject, boardCase.transform.position.y, 0.25f);

        Camera.main.GetComponent<CameraTools>().Shake(0.25f, 20f, 0.25f, Vector2.zero, 0.25f);
        yield break;
    }

    /// <summary>
    /// Returns to column 1 at the stored "EnemyPosition" X, and only if that column is free. The
    /// sprite hop and camera shake happen either way.
    /// </summary>
    protected IEnumerator JumpBack()
    {
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 1f, 0.15f);
        LeanTween.moveLocalY(m_enemy.SpriteRenderer.gameObject, 0f, 0.1f).setDelay(0.15f);
        var startPosition = MainGameplay.Instance.GetPosition("EnemyPosition");

        if (AIManager.Instance.IsCellFree(1))
        {
            AIManager.Instance.LockCell(1);
            AIManager.Instance.UnLockCell(m_enemy.CurrentCell);
            m_enemy.CurrentCell = 1;
            LeanTween.moveX(m_enemy.gameObject, startPosition.x, 0.25f);
        }

        Camera.main.GetComponent<CameraTools>().Shake(0.25f, 20f, 0.25f, Vector2.zero, 0.25f);
        yield break;
    }

    /// <summary>
    /// Chooses the hero group with the highest case Y, skipping groups that have no units, are
    /// stunned or have no case. It returns null when none qualify.
    /// </summary>
    public HeroGroupView GetTarget()
    {
        float bestPosition = -1f;
        HeroGroupView returnValue = null;
        foreach (HeroGroupView player in MainGameplay.Instance.PlayerGroups)
        {
            if (player.UnitsCount == 0 || player.Stun || player.GetCase() == null)
            {
                continue;
            }

            float playerPosition = player.GetCase().Y;
            if (playerPosition > bestPosition)
            {
                bestPosition = playerPosition;
                returnValue = player;
            }
            // Each tie is a coin flip against the current pick, so ties are not uniform. With
            // three groups tied, the last has a 1/2 chance and the first 1/4.
            if (playerPosition == bestPosition)
            {
                returnValue = UnityEngine.Random.value < 0.5f ? player : returnValue;
            }
        }

        return returnValue;
    }

    internal virtual void OnGameplayEvent(BaseGameplayEvent gameplayEvent)
    {
        ButtonStateGameplayEvent buttonEvent = gameplayEvent as ButtonStateGameplayEvent;
        GroupDestroyedGameplayEvent groupEvent = gameplayEvent as GroupDestroyedGameplayEvent;

        // A button change toggles the shield opposite to the button state: an enabled button opens
        // the door and drops the shield. It only applies when a shield door exists.
        if (buttonEvent != null)
        {
            if (m_shieldDoor != null)
            {
                m_enemy.HasShield = !buttonEvent.Enabled;

                if (buttonEvent.Enabled)
                {
                    m_shieldDoor.SetState("Open");
                    m_shieldDoor.PlayAction("Open", false);

                    SoundsManager.PlaySound("event:/SFX/Player/player_gen/SFX_gen_Portcullis_open_01");
                }
                else
                {
                    m_shieldDoor.SetState("Close");
                    m_shieldDoor.PlayAction("Close", false);

                    SoundsManager.PlaySound("event:/SFX/Player/player_gen/SFX_gen_Portcullis_close_01");
                }
            }
        }
        else if (groupEvent != null)
        {
            // When a hero group is destroyed and buttons outnumber the remaining groups, one
            // button is removed. The button with the lowest case Y below 3 is chosen, and on ties
            // the first one in the list.
            if (m_gameplayButtons != null && MainGameplay.Instance.PlayerGroups.Count < m_gameplayButtons.Count)
            {
                BaseBoardItem toRemove = null;
                int y = 3;
                foreach (var button in m_gameplayButtons)
                {
                    if (button.CurrentCase.Y < y)
                    {
                        y = button.CurrentCase.Y;
                        toRemove = button;
                    }
                }
                m_gameplayButtons.Remove(toRemove);
                GameObject.Destroy(toRemove.gameObject);
            }
        }
        else if (gameplayEvent is ExplosionTopGameplayEvent)
        {
            if (m_enemy == null) return;
            // An explosion opens a closed door and drops the shield. The CloseDoor coroutine runs
            // on the enemy object and restores both after five seconds.
            if (m_shieldDoor != null && m_shieldDoor.CurrentState.Name == "Close")
            {
                m_shieldDoor.PlayAction("Open", false);
                m_shieldDoor.SetState("Open");
                m_enemy.StartCoroutine(CloseDoor());
                m_enemy.HasShield = false;
            }
        }
    }

    /// <summary>
    /// Forces the sprite fully transparent first so the fade always starts from zero, whatever its
    /// previous alpha.
    /// </summary>
    protected void ShowItem(SpriteRenderer sprite, float delay = .5f)
    {
        var col = sprite.color;
        col.a = 0f;
        sprite.color = col;

        LeanTween.alpha(sprite.gameObject, 1f, delay);
    }

    protected void HideItem(SpriteRenderer sprite, float delay = .5f, bool destroy = false)
    {
        LeanTween.alpha(sprite.gameObject, 0f, delay);
        // The destroy delay equals the fade time, so the object is removed just as it finishes
        // fading.
        if (destroy) UnityEngine.Object.Destroy(sprite.gameObject, delay);
    }

    /// <summary>
    /// The shield comes back after five seconds even if the door was removed in the meantime.
    /// </summary>
    private IEnumerator CloseDoor()
    {
        yield return new WaitForSeconds(5);
        if (m_shieldDoor != null)
        {
            m_shieldDoor.PlayAction("Close", false);
            m_shieldDoor.SetState("Close");
        }
        m_enemy.HasShield = true;
    }

    /// <summary>
    /// Runs one scripted step. Wait actions are checked by separate ifs and run before keep-alive
    /// is set. The chosen action then runs with keep-alive on, unless m_specialDeath is set, and
    /// keep-alive is turned off afterwards. Actions that match no branch only toggle keep-alive.
    /// </summary>
    protected IEnumerator ExecuteAIAction(AISequenceAction action)
    {
        if (action == AISequenceAction.Wait1) yield return WaitTimer(1f);
        if (action == AISequenceAction.Wait2) yield return WaitTimer(2f);
        if (action == AISequenceAction.Wait3) yield return WaitTimer(3f);
        if (action == AISequenceAction.Wait4) yield return WaitTimer(4f);
        if (action == AISequenceAction.Wait5) yield return WaitTimer(5f);
        if (action == AISequenceAction.Wait0_1) yield return WaitTimer(0.1f);
        if (action == AISequenceAction.Wait0_2) yield return WaitTimer(0.2f);
        if (action == AISequenceAction.Wait0_3) yield return WaitTimer(0.3f);
        if (action == AISequenceAction.Wait0_4) yield return WaitTimer(0.4f);
        if (action == AISequenceAction.Wait0_5) yield return WaitTimer(0.5f);
        if (action == AISequenceAction.Wait0_6) yield return WaitTimer(0.6f);
        if (action == AISequenceAction.Wait0_7) yield return WaitTimer(0.7f);
        if (action == AISequenceAction.Wait0_8) yield return WaitTimer(0.8f);
        if (action == AISequenceAction.Wait0_9) yield return WaitTimer(0.9f);

        if (m_specialDeath == false) m_enemy.SetKeepAlive(true);

        if (action == AISequenceAction.AnimationAttack1)
        {
            yield return AnimationAttack1();
        }
        else if (action == AISequenceAction.AnimationAttack2)
        {
            yield return AnimationAttack2();
        }
        else if (action == AISequenceAction.AnimationAttack3)
        {
            yield return AnimationAttack3();
        }
        else if (action == AISequenceAction.JumpTo0)
        {
            yield return JumpToX(0);
        }
        else if (action == AISequenceAction.JumpTo1)
        {
            yield return JumpToX(1);
        }
        else if (action == AISequenceAction.JumpTo2)
        {
            yield return JumpToX(2);
        }
        else if (action == AISequenceAction.JumpToRandom)
        {
            yield return JumpToXRandom();
        }
        else if (action == AISequenceAction.JumpToHero)
        {
            yield return JumpToHero();
        }
        else if (action == AISequenceAction.JumpToHeroTarget)
        {
            yield return JumpToHero(0.25f, true);
        }
        else if (action == AISequenceAction.AttackAroundRandom)
        {
            // Draws an around index from 0..11 without replacement and refills the pool when it is
            // empty. Index 7 is turned into 1, so 1 comes up twice per full pool. For example, a
            // draw of 8 stays 8 unless CanAttackAroundFromTop is false, in which case it becomes
            // 0.
            if (m_availableRandArounds.Count == 0) FillAvailableCases();
            int rnd = UnityEngine.Random.Range(0, m_availableRandArounds.Count);
            var index = m_availableRandArounds[rnd];
            m_availableRandArounds.RemoveAt(rnd);
            if (index == 7)
            {
                index = 1;
            }
            if (CanAttackAroundFromTop() == false)
            {
                if (index == 8)
                {
                    index = 0;
                }
                else if (index == 6)
                {
                    index = 2;
                }
            }
            yield return AttackAround(index);
        }
        else if (action == AISequenceAction.AttackAroundHorizontal)
        {
            // Maps a roll of 0..5 onto the horizontal around indices 3, 4, 5, 9, 10, 11 with equal
            // odds.
            int rnd = UnityEngine.Random.Range(0, 6);
            if (rnd == 0)
            {
                rnd = 3;
            }
            else if (rnd == 1)
            {
                rnd = 4;
            }
            else if (rnd == 2)
            {
                rnd = 5;
            }
            else if (rnd == 3)
            {
                rnd = 9;
            }
            else if (rnd == 4)
            {
                rnd = 10;
            }
            else if (rnd == 5)
            {
                rnd = 11;
            }
            yield return AttackAround(rnd);
        }
        else if (action == AISequenceAction.AttackAroundHorizontalHero)
        {
            // Horizontal only. The index comes from a hero's row, and 4 is returned if no hero is
            // on the board.
            int rnd = GetAroundRandomHeroIndex(true, false);
            yield return AttackAround(rnd);
        }
        else if (action == AISequenceAction.AttackAroundVertical)
        {
            // Maps a roll of 0..4 onto the vertical around indices 0, 1, 2, 8, 6. Without top
            // attacks, 8 and 6 fall back to 0 and 2, which makes those two twice as likely.
            int rnd = UnityEngine.Random.Range(0, 5);
            if (rnd == 0)
            {
                rnd = 0;
            }
            else if (rnd == 1)
            {
                rnd = 1;
            }
            else if (rnd == 2)
            {
                rnd = 2;
            }
            else if (rnd == 3)
            {
                rnd = 8;
            }
            else if (rnd == 4)
            {
                rnd = 6;
            }
            if (CanAttackAroundFromTop() == false)
            {
                if (rnd == 8)
                {
                    rnd = 0;
                }
                else if (rnd == 6)
                {
                    rnd = 2;
                }
            }
            yield return AttackAround(rnd);
        }
        else if (action == AISequenceAction.AttackAroundVerticalHero)
        {
            int rnd = GetAroundRandomHeroIndex(false);
            yield return AttackAround(rnd);
        }
        else if (action == AISequenceAction.AttackAround8)
        {
            yield return AttackAround(8);
        }
        else if (action == AISequenceAction.AttackAround3)
        {
            yield return AttackAround(3);
        }
        else if (action == AISequenceAction.AttackAround7)
        {
            yield return AttackAround(7);
        }
        else if (action == AISequenceAction.AttackAround4)
        {
            yield return AttackAround(4);
        }
        else if (action == AISequenceAction.AttackAround1)
        {
            yield return AttackAround(1);
        }
        else if (action == AISequenceAction.AttackAround5)
        {
            yield return AttackAround(5);
        }
        else if (action == AISequenceAction.AttackAround6)
        {
            yield return AttackAround(6);
        }
        else if (action == AISequenceAction.AttackAround9)
        {
            yield return AttackAround(9);
        }
        else if (action == AISequenceAction.AttackAround10)
        {
            yield return AttackAround(10);
        }
        else if (action == AISequenceAction.AttackAround11)
        {
            yield return AttackAround(11);
        }
        else if (action == AISequenceAction.AttackAround0)
        {
            yield return AttackAround(0);
        }
        else if (action == AISequenceAction.AttackAroundHero)
        {
            // Any around index in line with a hero, horizontal or vertical. 4 is returned if no
            // hero is on the board.
            int rnd = GetAroundRandomHeroIndex();
            yield return AttackAround(rnd);
        }
        else if (action == AISequenceAction.AttackCase0)
        {
            yield return AttackCase(0);
        }
        else if (action == AISequenceAction.AttackCase1)
        {
            yield return AttackCase(1);
        }
        else if (action == AISequenceAction.AttackCase2)
        {
            yield return AttackCase(2);
        }
        else if (action == AISequenceAction.AttackCase3)
        {
            yield return AttackCase(3);
        }
        else if (action == AISequenceAction.AttackCase4)
        {
            yield return AttackCase(4);
        }
        else if (action == AISequenceAction.AttackCase5)
        {
            yield return AttackCase(5);
        }
        else if (action == AISequenceAction.AttackCase6)
        {
            yield return AttackCase(6);
        }
        else if (action == AISequenceAction.AttackCase7)
        {
            yield return AttackCase(7);
        }
        else if (action == AISequenceAction.AttackCase8)
        {
            yield return AttackCase(8);
        }
        else if (action == AISequenceAction.AttackCaseRnd)
        {
            // Draws a board case without replacement from 0..8 and refills the pool when it is
            // empty. Each of the nine cases is hit once before any repeats, unless the end of a
            // wave refills the pool sooner.
            if (FreeCaseOnly() == false)
            {
                if (m_availableCases.Count == 0) FillAvailableCases();
                int rnd = UnityEngine.Random.Range(0, m_availableCases.Count);
                int index = m_availableCases[rnd];
                m_availableCases.RemoveAt(rnd);

                yield return AttackCase(index);
            }
            else
            {
                int rnd = GetRandomFreeCase();
                yield return AttackCase(rnd);
            }
        }
        else if (action == AISequenceAction.AttackCaseHero)
        {
            int rnd = GetRandomHeroCase();
            // The attack is skipped when GetRandomHeroCase finds no occupied case and returns -1.
            if (rnd != -1)
            {
                yield return AttackCase(rnd);
            }
        }
        else if (action == AISequenceAction.AttackCaseNoHero)
        {
            int rnd = GetRandomNoHeroCase();
            if (rnd != -1)
            {
                yield return AttackCase(rnd);
            }
        }
        else if (action == AISequenceAction.AttackSpecial1)
        {
            yield return AttackSpecial1();
        }
        else if (action == AISequenceAction.AttackSpecial2)
        {
            yield return AttackSpecial2();
        }
        else if (action == AISequenceAction.AttackSpecial3)
        {
            yield return AttackSpecial3();
        }
        else if (action == AISequenceAction.Attack1)
        {
            yield return Attack1();
        }
        else if (action == AISequenceAction.Attack2)
        {
            yield return Attack2();
        }
        else if (action == AISequenceAction.AttackInterCase)
        {
            // Any intercase index from 0 to 11, with equal odds.
            var rnd = UnityEngine.Random.Range(0, 12);
            yield return AttackInterCase(rnd);
        }
        else if (action == AISequenceAction.Attack3)
        {
            yield return Attack3();
        }
        else if (action == AISequenceAction.Attack4Case0)
        {
            yield return Attack4Case(0);
        }
        else if (action == AISequenceAction.Attack4Case1)
        {
            yield return Attack4Case(1);
        }
        else if (action == AISequenceAction.Attack4Case2)
        {
            yield return Attack4Case(2);
        }
        else if (action == AISequenceAction.Attack4Case3)
        {
            yield return Attack4Case(3);
        }
        else if (action == AISequenceAction.Attack4CaseRnd)
        {
            // Attack4Case takes an index from 0 to 3, and Range(0, 4) gives exactly that range.
            int rnd = UnityEngine.Random.Range(0, 4);
            yield return Attack4Case(rnd);
        }
        else if (action == AISequenceAction.Attack4CaseHero)
        {
            int rnd = GetRandomHeroCase();
            if (rnd != -1)
            {
                // Maps a hero's board case to one of the indices 0..3 that reaches it. Corners map
                // to one index: 0→0, 2→3, 6→1, 8→2. Edges pick between two: 1→0 or 3, 3→0 or 1,
                // 5→2 or 3, 7→1 or 2. The centre case 4 may pick any of the four.
                if (rnd == 0)
                {
                    rnd = 0;
                }
                else if (rnd == 2)
                {
                    rnd = 3;
                }
                else if (rnd == 6)
                {
                    rnd = 1;
                }
                else if (rnd == 8)
                {
                    rnd = 2;
                }
                else if (rnd == 4)
                {
                    rnd = UnityEngine.Random.Range(0, 4);
                }
                else if (rnd == 1)
                {
                    rnd = UnityEngine.Random.Range(0, 2);
                    if (rnd == 1)
                    {
                        rnd = 3;
                    }
                }
                else if (rnd == 3)
                {
                    rnd = UnityEngine.Random.Range(0, 2);
                }
                else if (rnd == 5)
                {
                    rnd = UnityEngine.Random.Range(2, 4);
                }
                else if (rnd == 7)
                {
                    rnd = UnityEngine.Random.Range(1, 3);
                }
                if (rnd != -1)
                {
                    yield return Attack4Case(rnd);
                }
            }
        }
        else if (action == AISequenceAction.ReturnToStartPosition)
        {
            yield return ReturnToStartPosition();
        }

        if (m_specialDeath == false) m_enemy.SetKeepAlive(false);
    }

    /// <summary>
    /// Counts down in real frame time, but only on frames when the enemy is not paused. A pause
    /// request is consumed here as well. The wait ends early once life is 0 or below while
    /// keep-alive is off.
    /// </summary>
    private IEnumerator WaitTimer(float timer)
    {

        while (timer > 0f)
        {
            if (m_enemy.RequestPause)
            {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (m_enemy.IsPaused())
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            yield return new WaitForEndOfFrame();
            timer -= Time.deltaTime;
            if (m_enemy.Life <= 0f && m_enemy.KeepAlive == false) break;
        }
    }

    internal virtual void OnPause()
    {
    }

    internal virtual void OnResume()
    {
    }

    /// <summary>
    /// The default first attack animation only starts the enemy's attack animation and returns at
    /// once.
    /// </summary>
    protected virtual IEnumerator AnimationAttack1()
    {
        m_enemy.Attack();

        yield break;
    }

    protected virtual IEnumerator AnimationAttack2()
    {
        yield break;
    }

    protected virtual IEnumerator AnimationAttack3()
    {
        yield break;
    }

    /// <summary>
    /// Jumps to column 0, 1 or 2 with equal odds. Nothing happens if that column is taken.
    /// </summary>
    protected virtual IEnumerator JumpToXRandom()
    {
        int rnd = UnityEngine.Random.Range(0, 3);
        yield return JumpToX(rnd);
    }

    protected virtual IEnumerator Attack1()
    {
        yield break;
    }

    protected virtual IEnumerator Attack2()
    {
        yield break;
    }

    protected virtual IEnumerator Attack3()
    {
        yield break;
    }

    protected virtual IEnumerator AttackSpecial1()
    {
        yield break;
    }

    protected virtual IEnumerator AttackSpecial2()
    {
        yield break;
    }

    protected virtual IEnumerator AttackSpecial3()
    {
        yield break;
    }

    protected virtual IEnumerator AttackAround(int index)
    {
        yield break;
    }

    protected virtual IEnumerator AttackCase(int index)
    {
        yield break;
    }

    protected virtual IEnumerator Attack4Case(int index)
    {
        yield break;
    }

    /// <summary>
    /// Moves X over 0.5 s while Y goes 0.1 past the start over 0.4 s, then settles Y back down in
    /// 0.1 s. The X move finishes during that settle.
    /// </summary>
    protected virtual IEnumerator ReturnToStartPosition()
    {
        LeanTween.moveY(m_enemy.gameObject, m_startPosition.y + 0.1f, 0.4f).setEaseOutCubic();
        LeanTween.moveX(m_enemy.gameObject, m_startPosition.x, 0.5f).setEaseOutCubic();
        yield return new WaitForSeconds(0.4f);
        LeanTween.moveY(m_enemy.gameObject, m_startPosition.y, 0.1f).setEaseInCubic();
        yield break;
    }

    /// <summary>
    /// Random index of a case holding a hero group. The list is not checked for being empty before
    /// indexing.
    /// </summary>
    private int GetRandomGroupCase()
    {
        this.m_randomCases.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            var boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentGroup != null)
            {
                this.m_randomCases.Add(i);
            }
        }
        int rnd = UnityEngine.Random.Range(0, this.m_randomCases.Count);
        return this.m_randomCases[rnd];
    }

    /// <summary>
    /// Random index of a case with no group and no item on it.
    /// </summary>
    private int GetRandomFreeCase()
    {
        this.m_randomCases.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            var boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentGroup == null && boardCase.CurrentItemOnTile == null)
            {
                this.m_randomCases.Add(i);
            }
        }
        int rnd = UnityEngine.Random.Range(0, this.m_randomCases.Count);
        return this.m_randomCases[rnd];
    }

    /// <summary>
    /// Collects around indices in line with every occupied case. For example, a hero on case 4 adds
    /// 10 and 4 for the horizontal pair and 1 and 7 for the vertical pair. Several heroes in the
    /// same row or column add those indices again, which raises their odds.
    /// </summary>
    private int GetAroundRandomHeroIndex(bool horizontal = true, bool vertical = true)
    {
        this.m_randomCases.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            BoardCase boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentGroup != null)
            {
                if (horizontal)
                {
                    if (i == 0 || i == 3 || i == 6)
                    {
                        this.m_randomCases.Add(11);
                        this.m_randomCases.Add(3);
                    }
                    else if (i == 1 || i == 4 || i == 7)
                    {
                        this.m_randomCases.Add(10);
                        this.m_randomCases.Add(4);
                    }
                    else
                    {
                        this.m_randomCases.Add(9);
                        this.m_randomCases.Add(5);
                    }
                }
                if (vertical)
                {
                    if (i < 3)
                    {
                        this.m_randomCases.Add(0);
                        this.m_randomCases.Add(8);
                    }
                    else if (i < 6)
                    {
                        this.m_randomCases.Add(1);
                        this.m_randomCases.Add(7);
                    }
                    else
                    {
                        this.m_randomCases.Add(2);
                        this.m_randomCases.Add(6);
                    }
                }
            }
        }
        if (this.m_randomCases.Count == 0)
        {
            // The default when no hero is on the board, so callers always receive a usable around
            // index.
            return 4;
        }
        int rnd = UnityEngine.Random.Range(0, this.m_randomCases.Count);
        return this.m_randomCases[rnd];
    }

    private int GetRandomHeroCase()
    {
        this.m_randomCases.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            var boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentGroup != null)
            {
                this.m_randomCases.Add(i);
            }
        }
        if (this.m_randomCases.Count == 0)
        {
            return -1;
        }
        int rnd = UnityEngine.Random.Range(0, this.m_randomCases.Count);
        return this.m_randomCases[rnd];
    }

    private int GetRandomNoHeroCase()
    {
        this.m_randomCases.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            var boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentGroup == null)
            {
                this.m_randomCases.Add(i);
            }
        }
        if (this.m_randomCases.Count == 0)
        {
            return -1;
        }
        int rnd = UnityEngine.Random.Range(0, this.m_randomCases.Count);
        return this.m_randomCases[rnd];
    }

    /// <summary>
    /// Resets all five slots to -1, then writes the occupied case indices in board order.
    /// JumpToHero skips the -1 slots.
    /// </summary>
    private void SetHeroCases()
    {
        for (int i = 0; i < m_heroCases.Length; ++i)
        {
            m_heroCases[i] = -1;
        }

        var j = 0;
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; ++i)
        {
            var heroCase = MainGameplay.Instance.Board.Cases[i];
            if (heroCase.CurrentGroup != null)
            {
                m_heroCases[j++] = i;
            }
        }
    }

    /// <summary>
    /// Checks the board cases at row+2 and row+5, because the loop steps by 3 and stops at row+6.
    /// For example, row 0 checks cases 2 and 5, and row 1 checks cases 3 and 6.
    /// </summary>
    protected bool HasHeroInRow(int row)
    {
        var start = row + 2;
        var end = row + 6;
        for (int i = start; i <= end; i += 3)
        {
            var col2 = MainGameplay.Instance.Board.Cases[i];
            if (col2.CurrentGroup != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resets both draw-without-replacement pools: nine board cases and twelve around indices.
    /// </summary>
    public void FillAvailableCases()
    {
        m_availableCases.Clear();
        for (int i = 0; i < 9; i++)
        {
            m_availableCases.Add(i);
        }

        m_availableRandArounds.Clear();
        for (int i = 0; i < 12; i++)
        {
            m_availableRandArounds.Add(i);
        }
    }

    /// <summary>
    /// The cast applies to LifeMax, and the rest is integer math that drops remainders. For
    /// example, LifeMax 250 with percentage 50 gives 12500 / 100 = 125, and with mul 2 gives 12500
    /// / 200 = 62.
    /// </summary>
    protected int GetLifePercentage(int percentage, int mul = 1)
    {
        return (int)m_enemy.LifeMax * percentage / (100 * mul);
    }

    /// <summary>
    /// Shows a lock-on marker without rotation, plays the lock-on sound and destroys the marker
    /// after time seconds.
    /// </summary>
    protected void CreateTarget(Vector3 position, ResourcesFight targetResource = ResourcesFight.TargetAnimation, float time = 1f)
    {
        InternalCreateTarget(position, Vector3.zero, targetResource, time, false);
    }

    /// <summary>
    /// The same as above, but also applies the given Euler rotation to the marker.
    /// </summary>
    protected void CreateTarget(Vector3 position, Vector3 rotation, ResourcesFight targetResource = ResourcesFight.TargetAnimation, float time = 1f)
    {
        InternalCreateTarget(position, rotation, targetResource, time, true);
    }

    /// <summary>
    /// Returns the marker without a sound or timed destroy, so the caller must remove it.
    /// </summary>
    protected GameObject CreateTarget(ResourcesFight targetResource = ResourcesFight.TargetAnimation)
    {
        return ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, targetResource);
    }

    private void InternalCreateTarget(Vector3 position, Vector3 rotation, ResourcesFight targetResource, float time, bool useRotation)
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_attack_lockOn_01");
        var maskGameObject = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, targetResource);
        maskGameObject.transform.position = position;
        if (useRotation)
        {
            maskGameObject.transform.localRotation = Quaternion.Euler(rotation);
        }
        UnityEngine.Object.Destroy(maskGameObject, time);
    }

    /// <summary>
    /// The index range sets the direction. 0-2 travel up and 6-8 travel down, both with the sprite
    /// and shadow turned -90°. 3-5 travel left and 9 or more travel right. The bullet starts 0.25
    /// units behind its around case along the direction. For example, index 4 spawns at the case
    /// position plus (0.25, 0) and moves along (-1, 0).
    /// </summary>
    protected void LargeStickAttack(int index, AIAttackDefinition attack, Enum resource)
    {
        BulletLargeStick bullet = ResourcesManager.Instance.Instantiate<BulletLargeStick>(ResourcesCollection.Fight, resource);
        var direction = new Vector2();
        BoardCase boardCase = null;
        if (index < 3)
        {
            direction = new Vector2(0f, 1f);
            bullet.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
            bullet.Shadow.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        }
        else if (index < 6)
        {
            direction = new Vector2(-1f, 0f);
        }
        else if (index < 9)
        {
            direction = new Vector2(0f, -1f);
            bullet.SpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
            bullet.Shadow.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        }
        else
        {
            direction = new Vector2(1f, 0f);
        }
        boardCase = MainGameplay.Instance.Board.GetCaseAroundFromIndex(index);
        bullet.transform.position = boardCase.transform.position - new Vector3(direction.x, direction.y, 0f) * 0.25f;
        bullet.Direction = direction;
        bullet.Speed = attack.BulletSpeed;
        bullet.Damage = GetDamage(attack.AttackValue, false);
    }

    /// <summary>
    /// Places a barrier on an intercase and turns it 90° when the board reports that intercase as
    /// horizontal. Barrier damage uses the weak attack stat with the enemy's damage modifiers
    /// applied.
    /// </summary>
    protected void CreateBarrier(int index)
    {
        var barrierPosition = MainGameplay.Instance.Board.GetInterCase(index);
        var rotation = MainGameplay.Instance.Board.IsHorizontalInterCase(index);
        var barrier = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.MagicBarrier);
        barrier.transform.position = barrierPosition;
        barrier.GetComponent<MagicBarrier>().Damage = GetDamage(AttackType.Weak, false);
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(barrier);

        if (rotation)
        {
            barrier.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        }
    }

    /// <summary>
    /// Spawns the world's blockable item on the case. A hero group standing there is moved at once
    /// to a free case, so no hero ends up under the item.
    /// </summary>
    protected void CreateBlockableBoardItem(int caseIndex)
    {
        var pos = MainGameplay.Instance.Board.Cases[caseIndex];
        var item = UnityEngine.Object.Instantiate(MainGameplay.Instance.GameHistory.PrefabBlockableItem());
        item.transform.position = pos.transform.position;
        item.Initialize(pos, false);

        if (pos.CurrentGroup != null)
        {
            var gameplayCase = MainGameplay.Instance.Board.GetFreeCase();
            pos.CurrentGroup.MoveFly(gameplayCase, 0f);
        }
    }

    protected static void AddGameplayGameObject(GameObject go)
    {
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(go);
    }

    /// <summary>
    /// Creates up to three buttons and sets the shield up. Melee groups, capped at two, get buttons
    /// on the first line, and the rest go on any empty case. The total is the smaller of 3 and the
    /// number of groups. For example, four groups with three melee give two first-line buttons and
    /// one anywhere. A single ranged group gives one button anywhere.
    /// </summary>
    protected void InitializeButtons()
    {
        this.m_gameplayButtons = new List<BaseBoardItem>();
        m_enemy.HasShield = true;
        int playerWithCAC = 0;
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            if (hero.ClassBehavior.IsRange() == false) ++playerWithCAC;
        }

        if (playerWithCAC > 2) playerWithCAC = 2;

        for (var i = 0; i < playerWithCAC; i++)
        {
            m_gameplayButtons.Add(MainGameplay.Instance.Board.GetNoItemCaseFirstLine().SetItemOnCase(ResourcesFight.Button_ground));
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(m_gameplayButtons[i].gameObject);
        }

        var remainingButtonsCount = Mathf.Min(3, MainGameplay.Instance.PlayerGroups.Count);
        for (var i = playerWithCAC; i < remainingButtonsCount; i++)
        {
            m_gameplayButtons.Add(MainGameplay.Instance.Board.GetNoItemCase().SetItemOnCase(ResourcesFight.Button_ground));
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(m_gameplayButtons[i].gameObject);
        }

        this.m_shieldDoor = ResourcesManager.Instance.Instantiate<ActorView>(ResourcesCollection.Fight, ResourcesFight.BombableDoor);
        this.m_shieldDoor.transform.position = MainGameplay.Instance.GetPosition("EnemyPosition");
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(this.m_shieldDoor.gameObject);
    }

    /// <summary>
    /// Places the door at the enemy spot and turns the shield on. Only an explosion event opens
    /// this door, and only for five seconds at a time.
    /// </summary>
    protected void InitializeBombableDoor()
    {
        this.m_shieldDoor = ResourcesManager.Instance.Instantiate<ActorView>(ResourcesCollection.Fight, ResourcesFight.BombableDoor);
        this.m_shieldDoor.transform.position = MainGameplay.Instance.GetPosition("EnemyPosition");
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(this.m_shieldDoor.gameObject);
        m_enemy.HasShield = true;
    }

    /// <summary>
    /// Starts from the base stat for the attack type. Outside environment damage, low life can
    /// scale it when EnemyLesserLifeBetterDamage is set. At a life ratio of 0.2, a base of 10
    /// becomes 20. At 0.4 it becomes 15, at 0.6 it stays 10 and at 0.9 it becomes 5. The
    /// harder-fight multiplier is applied after that when m_moreDamage is set.
    /// </summary>
    protected int GetDamage(AttackType type, bool environment = false)
    {
        int damage = MainGameplay.Instance.Datas.GetStatValue(type);
        if (!environment)
        {
            if (MainGameplay.Instance.EnemyLesserLifeBetterDamage)
            {
                var ratio = m_enemy.Life / m_enemy.LifeMax;
                if (ratio <= 0.25f)
                {
                    damage *= 2;
                }
                else if (ratio <= 0.5f)
                {
                    damage = (int)(damage * 1.5f);
                }
                else if (ratio > 0.75f)
                {
                    damage = (int)(damage * 0.5f);
                }
            }

            if (m_moreDamage) damage = (int)(damage * MainGameplay.Instance.Datas.HarderFightDamageMul);
        }

        return damage;
    }

    internal void SetTarget(HeroGroupView heroGroupView)
    {
        m_target = heroGroupView;
    }

    internal void SetInitialized(bool state)
    {
        m_isInitialized = state;
    }
}
