/*
 * Runs a pangolin enemy that places a rock and then rolls down the board. AttackSpecial1 spawns
 * the rock on a free case and records it both as m_rock and in m_rocks. Attack1 jumps to a column
 * other than the rock's, favouring columns with hero groups. It then slides downward with growing
 * speed, checking collisions each frame in CheckDamage. Touching a rock ends the slide with a
 * bounce back, self damage and a stun. Otherwise it passes off screen and drops back in at its
 * start. Each hero is hit at most once per slide.
 */
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;

public class AIPangolin : BaseAI {
    public int DamageCollideRock;
    public float StunOnRock;
    public float WaitAfterJump;

    public AIAttackDefinition Attack;

    /// <summary>
    /// Heroes already damaged during the current slide, cleared at its start.
    /// </summary>
    private List<HeroView> m_unitsHit;

    private float m_damageOnRock;
    private bool m_hitRock;
    private RockBoardItem m_rock;

    /// <summary>
    /// Always exactly two columns: the three columns minus the one excluded by SetJumpPositions.
    /// </summary>
    private int[] m_jumpPositions = new int[2];

    private List<RockBoardItem> m_rocks = new List<RockBoardItem>();


    /// <summary>
    /// Needs at least three AIParams entries; entries 1 and 2 also supply the stun and post-jump
    /// wait.
    /// </summary>
    public AIPangolin(EnemyView enemy) : base(enemy) {
        List<FieldData> fieldDatas = enemy.Informations.AIParams;

        Attack = fieldDatas[0].AttackDefinition;
        ListActions = fieldDatas[1].ListSequenceActions;
        DamageCollideRock = fieldDatas[0].IntValue;
        StunOnRock = fieldDatas[1].FloatValue;
        WaitAfterJump = fieldDatas[2].FloatValue;
    }

    public override void BeforeStart() {
        m_unitsHit = new List<HeroView>();
        // The self damage from a rock collision is computed once here and reused for every
        // collision.
        m_damageOnRock = GetLifePercentage(DamageCollideRock, 1);
    }

    protected override System.Collections.IEnumerator AttackSpecial1() {
        BoardCase targetCase = MainGameplay.Instance.Board.GetFreeCase();

        RockBoardItem rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, Attack.BulletResource);

        rock.Initialize(targetCase, false);

        // Only the latest rock is kept here; Attack1 reads its column, while m_rocks holds every
        // rock for collision checks.
        m_rock = rock;

        m_rocks.Add(rock);

        // target
        CreateTarget(targetCase.transform.position, ResourcesFight.TargetAnimation, 1);

        yield return new WaitForSeconds(0.5f);

        rock.Show();
    }

    /// <summary>
    /// Writes the columns 0 to 2 except the excluded one into the two slots, in order. Excluding 1
    /// gives [0, 2].
    /// </summary>
    protected void SetJumpPositions(int excludedPosition) {
        for (int i = 0, j=0; i < 3; i++) {
            if (i == excludedPosition) {
                continue;
            }

            m_jumpPositions[j] = i;
            j++;
        }
    }

    /// <summary>
    /// Each hero group whose column is a jump position adds one entry, so crowded columns weigh
    /// more. Positions [0, 2] and groups at X 0, 0, 2 give [0, 0, 2], so 0 is chosen two times in
    /// three. With no match, either position is chosen evenly.
    /// </summary>
    protected int GetJumpPosition() {
        List<int> validPositions = new List<int>();

        foreach(HeroGroupView group in MainGameplay.Instance.PlayerGroups) {
            foreach (int position in m_jumpPositions)
            {
                if (position == group.GetCase().X)
                {
                    validPositions.Add(position);
                }
            }
        }

        if(validPositions.Count > 0)
        {
            return validPositions[UnityEngine.Random.Range(0, validPositions.Count)];
        }

        return m_jumpPositions[UnityEngine.Random.Range(0, m_jumpPositions.Length)];
    }

    protected override System.Collections.IEnumerator Attack1() {
        // m_rock must already be set by AttackSpecial1, or this dereference fails.
        SetJumpPositions(m_rock.CurrentCase.X);
        
        m_enemy.SetState("AttackCycle");

        yield return JumpToX(GetJumpPosition(), 0.25f);

        SoundsManager.PlaySound("event:/SFX/Enemy/pangolin/SFX_Pangolin_attack_01");

        yield return new WaitForSeconds(WaitAfterJump);

        m_enemy.SetState("AttackCycle");

        m_unitsHit.Clear();
        // The enemy cannot be attacked for the whole slide and recovery, until the end of this
        // method.
        m_enemy.Attackable = false;

        Vector3 startPosition = m_enemy.transform.position;
        // The slide ends one unit below the screen's lower edge.
        float endY = MainGameplay.Instance.GetPosition("ScreenMin").y - 1f;
        float positionY = m_enemy.transform.position.y;
        float acceleration = 1;
        m_hitRock = false;

        while (positionY > endY) {
            // acceleration grows by 0.016 each frame, not each second; after 60 frames it is 1.96,
            // so the step per frame nearly doubles.
            positionY -= 0.016f * Attack.BulletSpeed * acceleration * Time.deltaTime;
            acceleration += 0.016f;
            m_enemy.transform.position = new Vector3(m_enemy.transform.position.x, positionY, m_enemy.transform.position.z);

            CheckDamage();

            // Leaving before the yield stops the enemy on the same frame it touches a rock.
            if (m_hitRock) {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        m_enemy.SetState("Idle");

        if (m_hitRock) {
            // big camera shake
            BaseGameEvent.ShakeCameraBig();

            // Bounce back up to the start height over 0.2 s, then stun once the tween ends.
            LeanTween.moveY(m_enemy.gameObject, startPosition.y, 0.2f);

            if (m_rock != null) {
                m_rock.DestroyRock();
            }

            yield return new WaitForSeconds(0.2f);

            m_enemy.Stun(StunOnRock);
        } else {
            // Having passed below the screen, the enemy is moved back to its start and its sprite
            // is raised 2 units and dropped into place.
            yield return new WaitForSeconds(1.5f);

            m_enemy.transform.position = startPosition;
            
            m_enemy.SpriteRenderer.transform.position += new Vector3(0f, 2f, 0f);

            LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, startPosition.y, 0.2f);

            if (m_rock != null) {
                m_rock.DestroyRock();
            }
        }

        yield return new WaitForSeconds(0.2f);

        // little camera shake
        BaseGameEvent.ShakeCameraLittle();
        m_enemy.Attackable = true;

        // Emptying the list means the next slide collides with no rock unless AttackSpecial1 runs
        // again.
        m_rocks.Clear();
    }

    /// <summary>
    /// Distances ignore z, and a squared distance under 0.0064 means within 0.08 units.
    /// </summary>
    private void CheckDamage() {
        bool hitUnit = false;

        // Rocks are checked first and a hit returns at once, so on that frame no hero takes
        // damage.
        foreach (RockBoardItem rock in m_rocks) {
            Vector3 distance = m_enemy.transform.position - rock.transform.position;

            distance.z = 0;

            float sqrDistance = distance.sqrMagnitude;
            if (sqrDistance < 0.0064f) {
                m_hitRock = true;
                m_enemy.Hit(m_damageOnRock, HitType.FightNormal);

                BaseGameEvent.ShakeCameraBig();

                return;
            }
        }

        foreach (HeroView unit in MainGameplay.Instance.PlayerUnits) {
            // Groups that can currently avoid attacks, and units already hit this slide, are
            // passed over.
            if (unit.GetGroup().CanAvoidAttack) {
                continue;
            }

            if (m_unitsHit.Contains(unit)) {
                continue;
            }

            Vector3 distance = m_enemy.transform.position - unit.transform.position;

            distance.z = 0;

            float sqrDistance = distance.sqrMagnitude;
            if (sqrDistance < 0.0064f) {
                unit.Hit(GetDamage(Attack.AttackValue, false), HitType.FightNormal);
                m_unitsHit.Add(unit);
                hitUnit = true;
            }
        }

        // One small shake per frame, however many heroes were hit in it.
        if (hitUnit) {
            BaseGameEvent.ShakeCameraLittle(0.2f);
        }
    }
}
