/*
 * Drives a bat enemy's swooping attack along one of four three-case board paths. BeforeStart must
 * run first, because it fills the path table that Attack1 indexes by a random or hero-weighted
 * choice. Attack1 lifts the bat, shows three warning arrows, then tweens it through the path in
 * two moves. During those moves, timed CheckDamageCase coroutines hit each case and may leave ice
 * or poison through VariationBehavior. The boardCases list is shared scratch state for one attack
 * and is cleared before the bat lands back at its idle spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Pool;
using System;

public class AIBat : BaseAI
{
    /// <summary>
    /// One candidate swoop path: three board case indexes in flight order, plus a score of how many
    /// hero-occupied cases it covers.
    /// </summary>
    internal class PathDefinition
    {
        internal int Index;
        internal int Weight;
        internal List<int> Cases = new List<int>();

        internal PathDefinition(int case1, int case2, int case3, int index)
        {
            Cases.Clear();
            Cases.Add(case1);
            Cases.Add(case2);
            Cases.Add(case3);
            Index = index;
        }

        /// <summary>
        /// Counts how many of the given case indexes lie on this path. Duplicates in the input
        /// count again, so two heroes on case 4 give path {2,4,0} a weight of 2.
        /// </summary>
        internal void SetWeight(List<int> targetsIndexes)
        {
            Weight = 0;
            foreach (int index in targetsIndexes)
            {
                if (Cases.Contains(index))
                {
                    Weight++;
                }
            }
        }
    }

    public bool IsAIVariation;
    public bool AIIce;
    public bool AIPoison;
    public bool TargetHeroes;

    public AIAttackDefinition Attack;

    public float AttackTime = 1f;
    public float WaitTarget = 0.5f;
    public float PoisonLifeTime = 3f;

    private List<PathDefinition> m_paths = new List<PathDefinition>();
    private List<BoardCase> boardCases = new List<BoardCase>();

    /// <summary>
    /// Heroes already struck by CheckDamage, so a hero overlapping the bat across several checks
    /// takes damage only once.
    /// </summary>
    private List<HeroView> m_unitsHit;
    /// <summary>
    /// Holds the facing last set by SetLeftDir or SetRightDir, which SwitchDirection reads to pick
    /// the opposite one.
    /// </summary>
    private bool m_rightAttack;


    /// <summary>
    /// Reads tuning values by fixed position in the enemy's AIParams list, so the list needs at
    /// least seven entries; entries 0 and 1 each supply both an object and a float.
    /// </summary>
    public AIBat(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldData = enemy.Informations.AIParams;

        Attack = fieldData[0].AttackDefinition;
        ListActions = fieldData[1].ListSequenceActions;

        AttackTime = fieldData[0].FloatValue;
        WaitTarget = fieldData[1].FloatValue;
        IsAIVariation = fieldData[2].BoolValue;
        AIIce = fieldData[3].BoolValue;
        AIPoison = fieldData[4].BoolValue;
        PoisonLifeTime = fieldData[5].FloatValue;
        TargetHeroes = fieldData[6].BoolValue;
    }

    public override void BeforeStart()
    {
        m_unitsHit = new List<HeroView>();

        // Each path lists its cases in flight order with its own index. Paths 0 and 1 and paths 2
        // and 3 get opposite arrow rotations and facing in Attack1.
        m_paths.Add(new PathDefinition(2, 4, 0, 0));
        m_paths.Add(new PathDefinition(5, 7, 3, 1));
        m_paths.Add(new PathDefinition(8, 4, 6, 2));
        m_paths.Add(new PathDefinition(5, 1, 3, 3));
    }

    protected override IEnumerator Attack1()
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_soar_01");

        m_enemy.PlayAction("Cast", false);
        m_enemy.SetState("Cast");

        Vector3 idlePosition = m_enemy.transform.position;

        yield return new WaitForSeconds(0.35f);

        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.transform.position.y + 2f, 1f).setEaseInSine();
        m_enemy.Attackable = false;
        m_enemy.HideShadow(0.8f);

        yield return new WaitForSeconds(1f);

        // Snaps the raised sprite back onto the root after the rise, since the swoop tweens move
        // the root transform and the sprite must follow it.
        m_enemy.SpriteRenderer.transform.localPosition = Vector3.zero;

        // Select the path of 3 cases
        int rng = UnityEngine.Random.Range(0, 4);

        // With TargetHeroes set, the random pick is replaced by one of the paths covering the most
        // hero cases.
        if (TargetHeroes)
        {
            rng = IndexTargetHero();
        }

        // boardCases must be empty here, because the code below reads entries 0 to 2 as this
        // path's cases; it is cleared at the end of the attack.
        foreach (int index in m_paths[rng].Cases)
        {
            boardCases.Add(MainGameplay.Instance.Board.Cases[index]);
        }

        // Start and end lie 2 units outside the path. The start steps back from case 0 away from
        // case 1, and the end steps past case 2 away from case 1, so the bat enters and leaves
        // beyond the three cases.
        Vector3 startPosition = boardCases[0].transform.position - (boardCases[1].transform.position - boardCases[0].transform.position).normalized * 2;
        Vector3 endPosition = boardCases[2].transform.position - (boardCases[1].transform.position - boardCases[2].transform.position).normalized * 2;

        m_enemy.transform.position = startPosition;
        Vector3 firstOrientation = new Vector3(0, 0, 135);
        Vector3 secondOrientation = new Vector3(0, 0, 45);

        // Paths 2 and 3 swap the two arrow rotations, matching the opposite facing chosen for them
        // below.
        if (rng > 1)
        {
            Vector3 tempOrientation = firstOrientation;

            firstOrientation = secondOrientation;

            secondOrientation = tempOrientation;
        }

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_Bat_attack_01");

        // Arrows appear 0, 0.2 and 0.3 seconds apart, each sliding to the next case, and each is
        // destroyed WaitTarget seconds after it appears.
        MainGameplay.Instance.StartCoroutine(CreateArrow(m_enemy.transform.position, boardCases[0].transform.position, firstOrientation, 0f, 0.2f, WaitTarget));
        MainGameplay.Instance.StartCoroutine(CreateArrow(boardCases[0].transform.position, boardCases[1].transform.position, secondOrientation, 0.2f, 0.3f, WaitTarget));
        MainGameplay.Instance.StartCoroutine(CreateArrow(boardCases[1].transform.position, boardCases[2].transform.position, secondOrientation, 0.3f, 0.3f, WaitTarget));

        yield return new WaitForSeconds(WaitTarget);

        if (rng < 2)
        {
            SetRightDir();
        }
        else
        {
            SetLeftDir();
        }

        // The first move ends on the middle case. The checks fire at 70% and 100% of AttackTime,
        // so with AttackTime 1 case 0 is checked at 0.7 s and case 1 at 1 s.
        LeanTween.move(m_enemy.gameObject, boardCases[1].transform.position, AttackTime).setEaseOutSine();

        MainGameplay.Instance.StartCoroutine(CheckDamageCase(boardCases[0], 0.7f));
        MainGameplay.Instance.StartCoroutine(CheckDamageCase(boardCases[1], 1f));

        yield return new WaitForSeconds(AttackTime);

        // Second attack move

        if (rng < 2)
        {
            SetLeftDir();
        }
        else
        {
            SetRightDir();
        }

        // The exit move runs from the middle case to the end point, and case 2 is checked 30% of
        // AttackTime into it.
        LeanTween.move(m_enemy.gameObject, endPosition, AttackTime).setEaseInSine();

        MainGameplay.Instance.StartCoroutine(CheckDamageCase(boardCases[2], 0.3f));

        yield return new WaitForSeconds(AttackTime);

        m_enemy.SetState("Idle");

        // The root returns to its idle spot while the sprite is pushed 2 units up and dropped back
        // over 0.2 seconds, so the bat appears to land.
        m_enemy.transform.position = idlePosition;
        m_enemy.SpriteRenderer.transform.position += new Vector3(0, 2, 0);

        m_enemy.ShowShadow(0.2f);
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, idlePosition.y, 0.2f);

        boardCases.Clear();

        // You need to wait a bit after reseting the position
        yield return new WaitForSeconds(0.2f);

        m_enemy.Attackable = true;
    }

    /// <summary>
    /// Returns the index of a path covering the most cases that hold a hero group, chosen at random
    /// among ties; groups without a case are skipped. A strictly higher weight clears the tied
    /// list. With heroes on cases 5 and 3 the weights are 0, 2, 0, 2 and the result is 1 or 3. It
    /// returns 0 when m_paths is empty.
    /// </summary>
    private int IndexTargetHero()
    {
        List<int> casesHero = new List<int>();

        foreach (HeroGroupView hero in MainGameplay.Instance.PlayerGroups)
        {
            if (hero.GetCase() != null)
            {
                casesHero.Add(GetCaseIndex(hero.GetCase()));
            }
        }

        List<int> firstIndex = new List<int>();
        int maxWeight = -1;
        int currentIndex = -1;

        foreach (PathDefinition path in m_paths)
        {
            path.SetWeight(casesHero);

            if(path.Weight >= maxWeight)
            {
                if(path.Weight != maxWeight)
                    if(currentIndex != path.Index)
                        if (firstIndex.Contains(currentIndex))
                    {
                        firstIndex.Clear();
                    }

                firstIndex.Add(path.Index);
                currentIndex = path.Index;
                maxWeight = path.Weight;
            }
        }

        if (firstIndex.Count == 0)
        {
            return 0;
        }

        return firstIndex[UnityEngine.Random.Range(0, firstIndex.Count)];
    }

    private int GetCaseIndex(BoardCase boardCase)
    {
        // Maps board coordinates to a flat index of 3X + Y, so X = 1, Y = 2 gives 5, matching the
        // 0 to 8 indexes used in the path table.
        return boardCase.X * 2 + boardCase.Y + boardCase.X;
    }

    /// <summary>
    /// Spawns one warning arrow after delay and tweens it from one point to the next over speed
    /// seconds. It destroys the arrow duration seconds after it appears, clamping a negative
    /// duration to zero.
    /// </summary>
    private IEnumerator CreateArrow(Vector3 from, Vector3 to, Vector3 orientation, float delay, float speed, float duration)
    {
        yield return new WaitForSeconds(delay);

        GameObject arrow = CreateTarget(ResourcesFight.TargetArrow);

        arrow.transform.position = from;
        arrow.transform.localRotation = Quaternion.Euler(orientation);

        var sr = arrow.GetComponent<SpriteRenderer>();
        // Lowers the sorting order by the delay in tenths of a second, truncated, so later arrows
        // draw beneath earlier ones.
        sr.sortingOrder -= (int)(delay / 0.1f);

        LeanTween.move(arrow, to, speed).setEaseOutCirc();

        if (duration < 0)
        {
            duration = 0;
        }

        GameObject.Destroy(arrow, duration);
    }

    private void SwitchDirection()
    {
        if (m_rightAttack)
        {
            SetLeftDir();
        }
        else
        {
            SetRightDir();
        }
    }

    private void SetLeftDir()
    {
        m_enemy.PlayAction("AttackLeft", false);
        m_enemy.SetState("AttackLeft");

        m_rightAttack = false;
    }

    public void SetRightDir()
    {
        m_enemy.PlayAction("AttackRight", false);
        m_enemy.SetState("AttackRight");

        m_rightAttack = true;
    }

    /// <summary>
    /// Waits the given fraction of AttackTime and damages the case if a group stands on it. It then
    /// applies the variation effect whether or not anyone was hit.
    /// </summary>
    private IEnumerator CheckDamageCase(BoardCase boardCase, float attackPct)
    {
        yield return new WaitForSeconds(AttackTime * attackPct);

        if (boardCase.CurrentGroup != null)
        {
            boardCase.DoDamage(GetDamage(Attack.AttackValue));
        }

        VariationBehavior(boardCase);
    }

    private void VariationBehavior(BoardCase boardCase)
    {
        // Ice takes precedence: when AIIce is set, AIPoison is not checked.
        if (IsAIVariation)
        {
            if (AIIce)
            {
                // Ice goes only on an occupied case whose group has no group effect yet, so this
                // call does not add a second effect.
                if (boardCase != null && boardCase.CurrentGroup != null && !boardCase.CurrentGroup.HasGroupEffect())
                {
                    IceBlockGroupEffect groupEffect = ResourcesManager.Instance.Instantiate<IceBlockGroupEffect>(ResourcesCollection.Fight, ResourcesFight.GroupIceBlock);
                    groupEffect.Apply(boardCase.CurrentGroup);
                }
            }
            else if (AIPoison)
            {
                // A poison cell is placed on every checked case, occupied or not, deals SuperWeak
                // damage and is destroyed after PoisonLifeTime.
                MagicBarrier poisonCell = ResourcesManager.Instance.Instantiate<MagicBarrier>(ResourcesCollection.Fight, ResourcesFight.PoisonCell);
                poisonCell.transform.position = boardCase.transform.position;
                poisonCell.Damage = GetDamage(AttackType.SuperWeak);
                GameObject.Destroy(poisonCell.gameObject, PoisonLifeTime);

                MainGameplay.Instance.StartCoroutine(PoisonAnim(poisonCell));
            }
        }
    }

    /// <summary>
    /// Hits each player unit within 0.08 units of the bat in the XY plane (squared distance below
    /// 0.0064). It skips units whose group can avoid attacks or that are already in m_unitsHit, and
    /// shakes the camera once if any hit landed.
    /// </summary>
    private void CheckDamage()
    {
        bool shake = false;

        foreach (HeroView heroView in MainGameplay.Instance.PlayerUnits)
        {
            if (heroView.GetGroup().CanAvoidAttack)
            {
                continue;
            }

            if (m_unitsHit.Contains(heroView))
            {
                continue;
            }

            Vector3 distance = m_enemy.transform.position - heroView.transform.position;
            distance.z = 0;
            float sqrMagnitude = distance.sqrMagnitude;

            if (sqrMagnitude < 0.0064f)
            {
                heroView.Hit(GetDamage(Attack.AttackValue));
                m_unitsHit.Add(heroView);
                shake = true;
            }
        }

        if (shake)
        {
            BaseGameEvent.ShakeCameraLittle();
        }
    }

    /// <summary>
    /// After 0.24 seconds the cell plays Show. It then waits PoisonLifeTime minus the Hide action's
    /// length before playing Hide, so Hide starts near the end of the cell's lifetime.
    /// </summary>
    private IEnumerator PoisonAnim(MagicBarrier poisonCell)
    {
        var poisonCellView = poisonCell.GetComponent<ActorViewStandAlone>();

        yield return new WaitForSeconds(0.24f);

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_poisonSplat_01");

        poisonCellView.SetState("IdleShow");
        poisonCellView.PlayAction("Show", false);

        yield return new WaitForSeconds(PoisonLifeTime - poisonCellView.GetActionDuration("Hide"));

        poisonCellView.PlayAction("Hide", false);
    }
}
