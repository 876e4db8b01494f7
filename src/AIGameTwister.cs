/*
 * Colors the nine board cases purple, orange or blue with overlay sprites, and each attack blasts
 * every case whose color differs from the one the enemy picks. InitializeSceneInternal spawns the
 * nine overlays before the first ShuffleCasesColor, and AttackSpecial1 reshuffles them. Attack1
 * never repeats the previous attack's color. TwisterCase pairs a board case with its overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGameTwister : BaseAI
{
    private BoardCase m_currentCase;
    private Color m_blueColor;
    private Color m_orangeColor;
    private Color m_purpleColor;
    private List<TwisterCase> m_targetCases = new List<TwisterCase>();
    private List<TwisterCase> m_blueCases = new List<TwisterCase>();
    private List<TwisterCase> m_orangeCases = new List<TwisterCase>();
    private List<TwisterCase> m_purpleCases = new List<TwisterCase>();
    private List<TwisterCase> m_allCases = new List<TwisterCase>();
    /// <summary>
    /// Color chosen by the last Attack1 (0 purple, 1 orange, 2 blue). It is -1 before the first
    /// attack, so all three colors are open then.
    /// </summary>
    private int _rng = -1;

    public float DelayColorAttack = 0.5f;
    public AIAttackDefinition Attack;

    public AIGameTwister(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fields = enemy.Informations.AIParams;
        this.Attack = fields[0].AttackDefinition;
        this.ListActions = fields[1].ListSequenceActions;
        // Only AIParams entries 0 and 1 are read, and DelayColorAttack replaces its 0.5 default.
        this.DelayColorAttack = fields[0].FloatValue;
    }

    protected override void InitializeSceneInternal()
    {
        SpriteRenderer renderer = null;
        // One overlay per case. ShuffleCasesColor indexes m_allCases from 0 to 8 and needs all
        // nine.
        for (int i = 0; i < 9; i++)
        {
            renderer = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource).GetComponent<SpriteRenderer>();
            m_allCases.Add(new TwisterCase(null, renderer));
            AddGameplayGameObject(renderer.gameObject);
        }
        m_blueColor = new Color32(46, 221, 255, 255);
        m_orangeColor = new Color32(255, 158, 46, 255);
        m_purpleColor = new Color32(255, 46, 248, 255);
        ShuffleCasesColor();
    }

    protected void ShuffleCasesColor()
    {
        m_orangeCases.Clear();
        m_purpleCases.Clear();
        m_blueCases.Clear();
        int rng = 0;
        for (int i = 0; i < 3; i++)
        {
            // The pool refills for each outer i, so the three cases sharing that second GetCaseAt
            // argument get one of each color in random order.
            List<int> possibleColors = new List<int> { 0, 1, 2 };
            for (int j = 0; j < 3; j++)
            {
                m_allCases[rng].Case = MainGameplay.Instance.Board.GetCaseAt(j, i);
                int shuffle = possibleColors[UnityEngine.Random.Range(0, possibleColors.Count)];
                if (shuffle == 0)
                {
                    m_purpleCases.Add(m_allCases[rng]);
                    m_allCases[rng].Visual.color = m_purpleColor;
                }
                else if (shuffle == 1)
                {
                    m_orangeCases.Add(m_allCases[rng]);
                    m_allCases[rng].Visual.color = m_orangeColor;
                }
                else
                {
                    m_allCases[rng].Visual.color = m_blueColor;
                    m_blueCases.Add(m_allCases[rng]);
                }
                possibleColors.Remove(shuffle);
                // Case must be set before Initialize, which moves the overlay onto it.
                m_allCases[rng].Initialize();
                rng++;
            }
        }
    }

    protected override IEnumerator Attack1()
    {
        m_targetCases.Clear();
        List<int> possibilities = new List<int> { 0, 1, 2 };
        // Example: if the last color was 1, the choice is between 0 and 2. Picking 0 (purple)
        // targets the blue and orange lists, six cases, and spares the three purple ones.
        possibilities.Remove(_rng);
        _rng = possibilities[UnityEngine.Random.Range(0, possibilities.Count)];
        if (_rng == 0)
        {
            m_enemy.SetState("IdlePurple");
            m_enemy.PlayAction("AttackPurple");
            m_targetCases.AddRange(m_blueCases);
            m_targetCases.AddRange(m_orangeCases);
        }
        else if (_rng == 1)
        {
            m_enemy.SetState("IdleOrange");
            m_enemy.PlayAction("AttackOrange");
            m_targetCases.AddRange(m_purpleCases);
            m_targetCases.AddRange(m_blueCases);
        }
        else
        {
            m_enemy.SetState("IdleBlue");
            m_enemy.PlayAction("AttackBlue");
            m_targetCases.AddRange(m_purpleCases);
            m_targetCases.AddRange(m_orangeCases);
        }
        yield return new WaitForSeconds(DelayColorAttack);
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.transform.position.y + 0.5f, 0.15f);
        // The sprite rises 0.5 in 0.15 s, and the second tween, delayed 0.15 s, brings it back in
        // 0.1 s. That matches the 0.25 s wait below.
        LeanTween.moveY(m_enemy.SpriteRenderer.gameObject, m_enemy.transform.position.y, 0.1f).setDelay(0.15f);
        yield return new WaitForSeconds(0.25f);
        BaseGameEvent.ShakeCameraBig(0f);
        foreach (TwisterCase twisterCase in m_targetCases)
        {
            CheckDamage(twisterCase.Case);
        }
        yield return new WaitForSeconds(1f);
    }

    protected override IEnumerator AttackSpecial1()
    {
        ShuffleCasesColor();
        yield break;
    }

    /// <summary>
    /// The sound and explosion play on every targeted case. Damage applies only when the case has a
    /// CurrentGroup and CanDamage accepts the amount.
    /// </summary>
    void CheckDamage(BoardCase targetCase)
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_gen_Enemy_bomb_explode_01");

        GameObject explosion = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.CaseExplosion);
        explosion.transform.position = targetCase.transform.position;

        if (targetCase.CurrentGroup != null && targetCase.CanDamage(GetDamage(Attack.AttackValue, false)))
            targetCase.DoDamage(GetDamage(Attack.AttackValue, false));
    }
}

/// <summary>
/// Links a board case with the overlay sprite that shows its color. Case is assigned in
/// ShuffleCasesColor.
/// </summary>
public class TwisterCase
{
    public BoardCase Case;
    public SpriteRenderer Visual;

    public TwisterCase(BoardCase boardCase = null, SpriteRenderer visual = null)
    {
        this.Case = boardCase;
        this.Visual = visual;
    }

    public void Initialize()
    {
        Visual.transform.position = Case.transform.position;
    }
}
