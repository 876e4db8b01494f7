/*
 * Drives a dice-shaped enemy with two kinds of attack on a nine-case board. A rush attack jumps
 * the enemy to a point midway between two columns of cases and marks six cases in three timed
 * pairs. It then throws a large sliding die straight down and jumps back to the start position. A
 * face attack picks one of nine patterns, plays a face-change animation and drops area bullets on
 * a fixed set of cases, each after a short warning. The current pattern is kept between attacks
 * and sets the animation suffix for both kinds, so BeforeStart must run before any attack to set
 * the midpoints, pattern and suffix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICursedDice : BaseAI
{

    /// <summary>
    /// Each value picks a set of struck cases in DiceAttack and an animation suffix in
    /// GetAnimSuffix. The declaration order matters because AttackCase and Attack1 cast the
    /// integers 0 to 8 straight to these values.
    /// </summary>
    enum DicePattern
    {
        One,
        Two,
        TwoReversed,
        Three,
        ThreeReversed,
        Four,
        Five,
        Six,
        SixReversed
    }

    /// <summary>
    /// Damage type for the thrown die in Rush; the falling bullets of face attacks use
    /// Attack.AttackValue instead.
    /// </summary>
    public AttackType       DamageDice;
    public AIAttackDefinition Attack;
    /// <summary>
    /// Point midway on x between cases 2 and 5, at the start height, set in BeforeStart and used as
    /// the left rush position.
    /// </summary>
    private Vector3         m_interCaseLeft;
    /// <summary>
    /// Point midway on x between cases 5 and 8, at the start height, used as the right rush
    /// position.
    /// </summary>
    private Vector3         m_interCaseRight;
    /// <summary>
    /// Face shown now. It is kept between attacks, so the next change animation starts from it.
    /// </summary>
    private DicePattern     m_currentPattern;
    /// <summary>
    /// Cached suffix for the current pattern, for example "2B" for TwoReversed, appended to
    /// animation and state names.
    /// </summary>
    private string          m_suffix;
    /// <summary>
    /// Wait between the rush warnings appearing and the throw; the constructor replaces this 0.5
    /// with aiParams[0].FloatValue.
    /// </summary>
    public float            DelayJumpThrow = 0.5f;

    public AICursedDice(EnemyView enemy) :
        base(enemy)
    {
        // Needs at least two entries: entry 0 supplies the attack definition and throw delay, and
        // entry 1 supplies the action sequence and the die's damage type.
        var aiParams = enemy.Informations.AIParams;
        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
        DelayJumpThrow = aiParams[0].FloatValue;
        DamageDice = aiParams[1].AttackTypeValue;
    }

    public override void BeforeStart()
    {
        // Both rush positions below keep this height, so the enemy jumps sideways without changing
        // rows.
        m_startPosition = m_enemy.transform.position;
        m_interCaseLeft = new Vector3((MainGameplay.Instance.Board.Cases[2].transform.position.x + MainGameplay.Instance.Board.Cases[5].transform.position.x)/2, m_startPosition.y, 0f);
        m_interCaseRight = new Vector3((MainGameplay.Instance.Board.Cases[5].transform.position.x + MainGameplay.Instance.Board.Cases[8].transform.position.x)/2, m_startPosition.y, 0f);
        // Reset so each fight starts on face One with suffix "1".
        m_currentPattern = DicePattern.One;
        m_suffix = GetAnimSuffix();
    }

    protected override IEnumerator AttackSpecial1()
    {
        yield return JumpTo(m_interCaseLeft);
       
        yield return Rush(true);
    }

    protected override IEnumerator AttackSpecial2()
    {
        yield return JumpTo(m_interCaseRight);
       
        yield return Rush(false);
    }

    protected override IEnumerator AttackSpecial3()
    {
        // The int overload of Range excludes the maximum, so rnd is 0 or 1. A value of 0 picks the
        // left jump, and the same value then picks the left rush.
        int rnd = Random.Range(0, 2);
        if (rnd == 0)
        {
            yield return JumpTo(m_interCaseLeft);
        }
        else
        {
            yield return JumpTo(m_interCaseRight);
        }

        yield return Rush(rnd == 0);
    }

    private IEnumerator CreateRushTargets(bool left)
    {
        // Cases are listed in pairs from case 5 outward; for the left side the order is 5,2 then
        // 4,1 then 3,0.
        List<int> caseIndexes = new List<int>();

        caseIndexes.Add(5);
        caseIndexes.Add(left ? 2 : 8);
        caseIndexes.Add(4);
        caseIndexes.Add(left ? 1 : 7);
        caseIndexes.Add(3);
        caseIndexes.Add(left ? 0 : 6);

        for (int i = 0; i < caseIndexes.Count; ++i)
        {
            // Waits only before the third and fifth entries, so the pairs appear at 0, 0.2 and 0.4
            // seconds.
            if (i != 0 && i % 2 == 0)
            {
                yield return new WaitForSeconds(0.2f);
            }
            CreateTarget(MainGameplay.Instance.Board.Cases[caseIndexes[i]].transform.position, ResourcesFight.TargetNaval, 1f);
        }
    }

    protected IEnumerator Rush(bool left)
    {
        // Started as its own routine so the warnings keep appearing during the throw delay instead
        // of holding it up.
        MainGameplay.Instance.StartCoroutine(CreateRushTargets(left));
        yield return new WaitForSeconds(DelayJumpThrow);
        SoundsManager.PlaySound("event:/SFX/Enemy/cursedDice/SFX_CursedDice_attack_01");
        m_enemy.SetState("IdleEmpty");
        m_enemy.PlayAction("Throw" + m_suffix);
        yield return new WaitForSeconds(0.48f);
        var dice = ResourcesManager.Instance.Instantiate<BulletLargeStick>(ResourcesCollection.Fight, Attack.BulletResource);
        // Kept disabled while its sprite drops into place; it is enabled only after the 0.2 second
        // drop below.
        dice.enabled = false;
        dice.Damage = GetDamage(DamageDice);
        dice.Direction = new Vector3(0f, -1f, 0f);
        dice.Speed = Attack.BulletSpeed;
        // Subtracting a downward offset places the die 0.2 above the enemy's position.
        dice.transform.position = m_enemy.transform.position - new Vector3(0f, -0.2f, 0f);
        // The sprite starts 0.5 above the die's root and tweens to 0 over 0.2 seconds, which
        // matches the wait that follows.
        dice.SpriteRenderer.transform.localPosition = new Vector3(0f, 0.5f, 0f);

        var diceView = dice.transform.GetChild(0).GetComponent<ActorViewStandAlone>();
        diceView.SetState("Idle" + m_suffix);
        LeanTween.moveLocalY(dice.SpriteRenderer.gameObject, 0f, 0.2f).setEaseInSine();
        BaseGameEvent.ShakeCameraBig(0.2f);
        yield return new WaitForSeconds(0.2f);
        dice.enabled = true;
        diceView.SetState("Slide" + m_suffix);
        // The die lives 2 seconds. The loop below polls each frame until Unity's destroyed-object
        // check makes the reference compare equal to null.
        GameObject.Destroy(dice.gameObject, 2f);
        while (dice != null)
        {
            yield return new WaitForEndOfFrame();
        }
        // Runs only once the die is gone, so the enemy holds its throw pose while the die slides.
        m_enemy.PlayAction("Throw" + m_suffix, true);
        m_enemy.SetState("Idle" + m_suffix);
        yield return new WaitForSeconds(0.2f);
        BaseGameEvent.ShakeCameraBig(0f);
        yield return new WaitForSeconds(0.5f);
        yield return JumpTo(m_startPosition);
        yield return new WaitForSeconds(0.5f);

    }

    /// <summary>
    /// Hops 0.5 above the target height while sliding to its x. The routine ends after 0.15
    /// seconds, when the drop starts, so callers resume while the x tween and the 0.1 second
    /// landing still run.
    /// </summary>
    protected IEnumerator JumpTo(Vector3 position)
    {
        LeanTween.moveY(m_enemy.gameObject, position.y + 0.5f, 0.15f);
        LeanTween.moveX(m_enemy.gameObject, position.x, 0.25f);
        yield return new WaitForSeconds(0.15f);
        LeanTween.moveY(m_enemy.gameObject, position.y, 0.1f);
        BaseGameEvent.ShakeCameraBig(0.1f);
    }


    protected override IEnumerator AttackCase(int index)
    {
        // The index follows DicePattern order, so 4 gives ThreeReversed; a value outside 0 to 8
        // matches no pattern in DiceAttack.
        yield return DiceAttack((DicePattern)index);
    }

    protected override IEnumerator Attack1()
    {
        // Range(0, 9) yields 0 to 8, so any of the nine patterns can be picked.
        yield return DiceAttack((DicePattern)Random.Range(0, 9));
    }

    IEnumerator DiceAttack(DicePattern pattern)
    {
        m_currentPattern = pattern;

        SoundsManager.PlaySound("event:/SFX/Enemy/cursedDice/SFX_CursedDice_attack_02");
        // Played with the previous suffix before it is recomputed, so the change animation starts
        // from the old face; the idle state then uses the new one.
        m_enemy.PlayAction("Change" + m_suffix);
        m_suffix = GetAnimSuffix();
        m_enemy.SetState("Idle" + m_suffix);

        yield return new WaitForSeconds(0.72f);
        m_enemy.PlayAction("Attack" + m_suffix);
        yield return new WaitForSeconds(0.8f);

        // Strikes start on separate routines, and this method returns without waiting for them.
        // Cases hit: One 4; Two 2,6; TwoReversed 0,8; Three 4,2,6; ThreeReversed 4,0,8; Four
        // 2,6,0,8; Five 4,2,6,0,8; Six 2,5,8,0,3,6; SixReversed 0,1,2,6,7,8.
        switch (pattern)
        {
            case DicePattern.One:
                StartRoutine(One());
                break;
            case DicePattern.Two:
                StartRoutine(Two());
                break;
            case DicePattern.TwoReversed:
                StartRoutine(TwoReversed());
                break;
            case DicePattern.Three:
                StartRoutine(One());
                StartRoutine(Two());
                break;
            case DicePattern.ThreeReversed:
                StartRoutine(One());
                StartRoutine(TwoReversed());
                break;
            case DicePattern.Four:
                StartRoutine(Two());
                StartRoutine(TwoReversed());
                break;
            case DicePattern.Five:
                StartRoutine(One());
                StartRoutine(Two());
                StartRoutine(TwoReversed());
                break;
            case DicePattern.Six:
                StartRoutine(SixReversed());
                break;
            case DicePattern.SixReversed:
                StartRoutine(Six());
                break;
        }
    }

    protected IEnumerator One()
    {
        StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[4]));
        yield break;
    }

    protected IEnumerator Two()
    {
        StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[2]));
        StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[6]));
        yield break;
    }

    protected IEnumerator TwoReversed()
    {
        StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[0]));
        StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[8]));
        yield break;
    }

    protected IEnumerator Six()
    {
        // Strikes cases 0 to 2 and 6 to 8, skipping 3 to 5.
        for (int i = 0; i < 3; ++i)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        for (int i = 6; i < 9; ++i)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    protected IEnumerator SixReversed()
    {
        // Each step adds 2 and then 1, so i takes 2, 5 and 8; the second loop takes 0, 3 and 6.
        for (int i = 2; i < 9; i+=2, ++i)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        for (int i = 0; i < 7; i += 2, ++i)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    private void StartRoutine(IEnumerator routine)
    {
        // Hosted on MainGameplay, so the routine keeps running after the routine that started it
        // has returned.
        MainGameplay.Instance.StartCoroutine(routine);
    }

    private IEnumerator AttackOnCase(BoardCase boardCase)
    {
        // The bullet is spawned after the same 0.5 seconds that is passed along with the warning
        // marker.
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 0.5f);
        StartRoutine(OnBulletDown(boardCase, 0.5f));
        yield break;
    }

    private IEnumerator OnBulletDown(BoardCase boardCase, float delay)
    {
        yield return new WaitForSeconds(delay);
        CreateBullet(boardCase);
    }

    private void CreateBullet(BoardCase boardCase)
    {
        BulletAreaCase bullet = ResourcesManager.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight, ResourcesFight.CannonBullet);
        bullet.Damage = GetDamage(Attack.AttackValue);
        bullet.SetDestination(boardCase);
        // Spawned 5 units above the case, with that case as its destination.
        bullet.transform.position = boardCase.transform.position + new Vector3(0f, 5f, 0f);
    }

    private string GetAnimSuffix()
    {
        switch (m_currentPattern)
        {
            case DicePattern.One:
                return "1";
            case DicePattern.Two:
                return "2";

            case DicePattern.TwoReversed:
                return "2B";
            case DicePattern.Three:
                return "3";
            case DicePattern.ThreeReversed:
                return "3B";
            case DicePattern.Four:
                return "4";
            case DicePattern.Five:
                return "5";
            case DicePattern.Six:
                return "6";
            case DicePattern.SixReversed:
                return "6B";
        }
        // Reached only for a value outside the enum, which yields null.
        return default(string);
    }
}
