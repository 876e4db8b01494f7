/*
 * Runs a roulette enemy that spins and then bombs either the even or the odd board cases, skipping
 * index 4. InitializeSceneInternal marks even cases pink and odd cases blue, and BeforeStart fills
 * matching lists: even indices go to m_redCases and odd ones to m_blackCases. Attack1 picks a
 * color, plays its animation and passes that list to AttackCases. AttackCases starts one
 * AttackOnCase per case, and each shows a marker and drops a bullet after DelayTargetBomb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIRoulette : BaseAI
{
    public AIAttackDefinition Attack;
    public float DelayColorTarget = 0.5f;
    public float DelayTargetBomb = 0.5f;
    private SpriteRenderer m_indicator;

    private readonly List<BoardCase> m_blackCases = new List<BoardCase>();
    private readonly List<BoardCase> m_redCases = new List<BoardCase>();

    public AIRoulette(EnemyView enemy) : base(enemy)
    {
        var datas = enemy.Informations.AIParams;
        Attack = datas[0].AttackDefinition;
        ListActions = datas[1].ListSequenceActions;
        DelayColorTarget = datas[0].FloatValue;
        DelayTargetBomb = datas[1].FloatValue;
    }

    protected override void InitializeSceneInternal()
    {
        Color blue = new Color32(46, 221, 255, 255);
        Color pink = new Color32(255, 46, 248, 255);

        // Indices 0 to 8 with 4 skipped give eight indicators, four of each color.
        for (var i = 0; i < 9; i++)
        {
            if (i == 4) continue;
            var indicator = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TwisterColor).GetComponent<SpriteRenderer>();
            indicator.color = i % 2 == 0 ? pink : blue;
            AddGameplayGameObject(indicator.gameObject);
            indicator.transform.position = MainGameplay.Instance.Board.Cases[i].transform.position;
        }
    }

    public override void BeforeStart()
    {
        for (var i = 0; i < 9; i++)
        {
            if (i == 4) continue;

            if (i % 2 == 0)
                m_redCases.Add(MainGameplay.Instance.Board.Cases[i]);
            else
                m_blackCases.Add(MainGameplay.Instance.Board.Cases[i]);
        }
    }

    protected override IEnumerator Attack1()
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/roulette/SFX_Roulette_attack_01");
        // The integer Random.Range excludes 3, so rng is 0, 1 or 2. Blue is chosen on 1 or 2 (two
        // chances in three) and pink on 0.
        var rng = Random.Range(0, 3);
        m_enemy.SetState("SpinCycle");
        yield return new WaitForSeconds(2f);
        if (rng > 0)
        {
            m_enemy.SetState("IdleBlue");
            m_enemy.PlayAction("AttackBlue", false);
        }
        else
        {
            m_enemy.SetState("IdlePurple");
            m_enemy.PlayAction("AttackPink", false);
        }

        yield return new WaitForSeconds(DelayColorTarget);
        if (rng > 0)
        {
            // The blue animation attacks m_blackCases, the blue odd indices.
            StartRoutine(AttackCases(m_blackCases));
        }
        else
        {
            StartRoutine(AttackCases(m_redCases));
        }
        
        // Attack1 ends 1 s after launch. The bullets run on MainGameplay and are not awaited.
        yield return new WaitForSeconds(1f);  
    }

    protected IEnumerator AttackCases(List<BoardCase> cases)
    {
        // Every case is started in the same frame, so all markers appear and all bullets fall
        // together.
        foreach (var boardCase in cases)
        {
          StartRoutine(AttackOnCase(boardCase)); 
        }

        yield break;
    }

    private void StartRoutine(IEnumerator routine)
    {
        MainGameplay.Instance.StartCoroutine(routine);
    }

    private IEnumerator AttackOnCase(BoardCase boardCase)
    {
        // The marker and the bullet delay share DelayTargetBomb, so each bullet spawns as its
        // marker expires.
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetNaval, DelayTargetBomb);
        StartRoutine(OnBulletDown(boardCase, DelayTargetBomb));
        yield break;
    }

    private IEnumerator OnBulletDown(BoardCase boardCase, float delay)
    {
        yield return new WaitForSeconds(delay);
        CreateBullet(boardCase);
    }

    private void CreateBullet(BoardCase boardCase)
    {
        var bullet = ResourcesManager.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight,
            Attack.BulletResource);
        bullet.Damage = GetDamage(Attack.AttackValue);
        bullet.SetDestination(boardCase);

        // Each bullet spawns 5 units above its case and heads to the case given to SetDestination.
        bullet.transform.position = boardCase.transform.position + new Vector3(0, 5, 0);
    }
}
