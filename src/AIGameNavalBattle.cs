/*
 * Runs an enemy that bombs a 3×3 board while two child views display the target's letter and
 * number. BeforeStart fills the lookup tables and finds those views, so it must run before
 * AttackCase or Attack1. AttackCase bombs a given board index, and Attack1 picks either one random
 * cell or a whole row or column. AttackAnim shows the coordinates, plays Launch, then starts the
 * chosen routine. That routine marks each case and, TargetBombDelay seconds later, drops a bullet
 * there. These routines run on MainGameplay.Instance, so the attack never waits for the bullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGameNavalBattle : BaseAI
{
    public float ShowCoordTargetDelay;
    public float TargetBombDelay;
    private float m_letterHidedX;
    private float m_letterShownX;
    private float m_numberHidedX;
    private float m_numberShownX;
    private ActorViewStandAlone m_lettersView;
    private ActorViewStandAlone m_numbersView;
    /// <summary>
    /// Row digit and column letter by index 0 to 2. Their concatenation, column first, is the key
    /// into m_caseIndex.
    /// </summary>
    private Dictionary<int, string> m_rows = new Dictionary<int, string>();
    private Dictionary<int, string> m_cols = new Dictionary<int, string>();
    private Dictionary<string, int> m_caseIndex = new Dictionary<string, int>();
    public AIAttackDefinition Attack;

    public AIGameNavalBattle(EnemyView enemy) : base(enemy)
    {
        // AIParams needs at least two entries. Entry 0 gives Attack and ShowCoordTargetDelay, and
        // entry 1 gives ListActions and TargetBombDelay.
        List<FieldData> fields = enemy.Informations.AIParams;
        this.Attack = fields[0].AttackDefinition;
        this.ListActions = fields[1].ListSequenceActions;
        this.ShowCoordTargetDelay = fields[0].FloatValue;
        this.TargetBombDelay = fields[1].FloatValue;
    }

    protected override void InitializeSceneInternal()
    {
        GameObject boardNaval = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BoardNaval);
        // Index 4 is the middle of the nine cases, which is B2 in m_caseIndex.
        boardNaval.transform.position = MainGameplay.Instance.Board.Cases[4].transform.position;
        AddGameplayGameObject(boardNaval);
    }

    public override void BeforeStart()
    {
        m_enemy.HideShadow(0f);
        m_rows.Add(0, "1");
        m_rows.Add(1, "2");
        m_rows.Add(2, "3");
        m_cols.Add(0, "A");
        m_cols.Add(1, "B");
        m_cols.Add(2, "C");
        // Each column letter maps to a block of three indices, and the number counts down inside
        // the block: index = 3 × column + (3 − number). For example, B1 = 3 + 2 = 5 and C3 = 6 + 0
        // = 6. Row1, Row2 and Row3 step through the same layout.
        m_caseIndex.Add("A1", 2);
        m_caseIndex.Add("A2", 1);
        m_caseIndex.Add("A3", 0);
        m_caseIndex.Add("B1", 5);
        m_caseIndex.Add("B2", 4);
        m_caseIndex.Add("B3", 3);
        m_caseIndex.Add("C1", 8);
        m_caseIndex.Add("C2", 7);
        m_caseIndex.Add("C3", 6);

        m_lettersView = m_enemy.SpriteRenderer.transform.Find("Letters").GetComponent<ActorViewStandAlone>();
        m_numbersView = m_enemy.SpriteRenderer.transform.Find("Numbers").GetComponent<ActorViewStandAlone>();
        m_letterShownX = m_lettersView.transform.localPosition.x;
        // The hidden positions sit 0.08 further out, letters to the left and numbers to the right.
        // AttackAnim tweens the views between the two.
        m_letterHidedX = m_letterShownX - 0.08f;
        m_numberShownX = m_numbersView.transform.localPosition.x;
        m_numberHidedX = m_numberShownX + 0.08f;
    }

    void AttackCycleAnimation()
    {
        m_lettersView.SetState("None");
        m_numbersView.SetState("None");
        m_enemy.SetState("AttackCycle");
        // Resets both views to their shown x in case an earlier AttackAnim left them elsewhere.
        m_lettersView.transform.SetLocalX(m_letterShownX);
        m_numbersView.transform.SetLocalX(m_numberShownX);
    }

    protected override IEnumerator AttackCase(int index)
    {
        AttackCycleAnimation();
        yield return new WaitForSeconds(1f);
        m_enemy.SetState("Idle");
        IEnumerator routine = null;
        string state = string.Empty;
        BoardCase _case = MainGameplay.Instance.Board.Cases[index];
        state += m_cols[_case.X];
        m_lettersView.SetState(m_cols[_case.X]);
        // The row is flipped before lookup: X 1 and Y 2 give "B" + m_rows[0] = "B1", which
        // m_caseIndex turns into index 5.
        state += m_rows[2 - _case.Y];
        m_numbersView.SetState(m_rows[2 - _case.Y]);
        routine = Case(m_caseIndex[state]);
        yield return AttackAnim(routine);
    }

    protected override IEnumerator Attack1()
    {
        AttackCycleAnimation();
        yield return new WaitForSeconds(1f);
        m_enemy.SetState("Idle");
        // An integer Range(0, 6) gives 0 to 5. Values 0 to 2 pick a column for a single cell, and
        // 3 to 5 pick a whole line, so each kind comes up half the time.
        int rng = UnityEngine.Random.Range(0, 6);
        IEnumerator routine = null;
        string state = string.Empty;
        if (rng > 2)
        {
            int rng2 = UnityEngine.Random.Range(0, 2);
            rng -= 3;
            if (rng == 0)
            {
                if (rng2 > 0)
                {
                    routine = Row1();
                    state += "1";
                }
                else
                {
                    routine = ColA();
                    state += "A";
                }
            }
            else if (rng == 1)
            {
                if (rng2 > 0)
                {
                    routine = Row2();
                    state += "2";
                }
                else
                {
                    routine = ColB();
                    state += "B";
                }
            }
            else
            {
                if (rng2 > 0)
                {
                    routine = Row3();
                    state += "3";
                }
                else
                {
                    routine = ColC();
                    state += "C";
                }
            }
            // The single character goes to whichever view has a state of that name: the letters
            // view for a column, the numbers view for a row.
            if (m_lettersView.HasState(state))
                m_lettersView.SetState(state);
            else if (m_numbersView.HasState(state))
                m_numbersView.SetState(state);
        }
        else
        {
            state += m_cols[rng];
            m_lettersView.SetState(m_cols[rng]);
            // Example: rng 2 gives "C", and a new roll of 0 gives "1", so the key "C1" maps to
            // index 8.
            rng = UnityEngine.Random.Range(0, 3);
            state += m_rows[rng];
            m_numbersView.SetState(m_rows[rng]);
            routine = Case(m_caseIndex[state]);
        }
        yield return AttackAnim(routine);
    }
    IEnumerator AttackAnim(IEnumerator routine)
    {
        yield return new WaitForSeconds(ShowCoordTargetDelay);
        SoundsManager.PlaySound("event:/SFX/Enemy/battleship/SFX_Battleship_attack_01");
        m_enemy.PlayAction("Launch");
        yield return new WaitForSeconds(0.5f);
        LeanTween.moveLocalX(m_lettersView.gameObject, m_letterHidedX, 0.16f);
        LeanTween.moveLocalX(m_numbersView.gameObject, m_numberHidedX, 0.16f);
        // 0.58 is the 0.5 s already waited plus the 0.08 s return tween. This way the views finish
        // coming back just as Launch ends.
        yield return new WaitForSeconds(m_enemy.GetActionDuration("Launch") - 0.58f);
        LeanTween.moveLocalX(m_lettersView.gameObject, m_letterShownX, 0.08f);
        LeanTween.moveLocalX(m_numbersView.gameObject, m_numberShownX, 0.08f);
        StartRoutine(routine);
    }

    IEnumerator Case(int caseIndex)
    {
        StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[caseIndex]));
        yield break;
    }

    IEnumerator ColA()
    {
        for (int i = 0; i < 3; i++)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    IEnumerator ColB()
    {
        for (int i = 3; i < 6; i++)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    IEnumerator ColC()
    {
        for (int i = 6; i < 9; i++)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    IEnumerator Row1()
    {
        for (int i = 2; i < 9; i+=3)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    IEnumerator Row3()
    {
        for (int i = 0; i < 7; i+=3)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    IEnumerator Row2()
    {
        for (int i = 1; i < 8; i+=3)
        {
            StartRoutine(AttackOnCase(MainGameplay.Instance.Board.Cases[i]));
        }
        yield break;
    }

    void StartRoutine(IEnumerator routine)
    {
        MainGameplay.Instance.StartCoroutine(routine);
    }

    IEnumerator AttackOnCase(BoardCase boardCase)
    {
        // The marker appears at once, while the bullet follows in its own routine. All cases of a
        // row or column are therefore marked together.
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetNaval, 0.8f);
        StartRoutine(OnBulletDown(boardCase, TargetBombDelay));
        yield break;
    }

    IEnumerator OnBulletDown(BoardCase boardCase, float delay)
    {
        yield return new WaitForSeconds(delay);
        CreateBullet(boardCase);
    }

    void CreateBullet(BoardCase boardCase)
    {
        BulletAreaCase bullet = ResourcesManager.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight, Attack.BulletResource);
        bullet.Damage = GetDamage(Attack.AttackValue, false);
        bullet.SetDestination(boardCase);
        // The bullet starts 5 units above the case and is given that case as its destination.
        bullet.transform.position = boardCase.transform.position + new Vector3(0, 5, 0);
    }
}
