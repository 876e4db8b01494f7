/*
 * Controls a sand elemental with two attacks that share m_rocks. AttackSpecial1 picks RockCount
 * distinct cases, creates hidden rocks and shows staggered target markers. It then reveals the
 * rocks one at a time and starts a delayed CheckDamage per case that damages and flings any group
 * standing there. Attack1 raises a sandstorm and fires 50 drifting bullets downward. It then fades
 * the storm and destroys every listed rock, so rocks stay from the special attack until the next
 * Attack1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISandElemental : BaseAI
{
    public AttackType SandStormDamage;
    public int RockCount;
    public AIAttackDefinition Attack;


    private readonly List<RockBoardItem> m_rocks = new List<RockBoardItem>();

    private readonly List<BoardCase> m_targetCases = new List<BoardCase>();


    public AISandElemental(EnemyView enemy) : base(enemy)
    {
        var datas = enemy.Informations.AIParams;
        Attack = datas[0].AttackDefinition;
        ListActions = datas[1].ListSequenceActions;
        SandStormDamage = datas[0].AttackTypeValue;
        RockCount = datas[1].IntValue;
    }

    protected override IEnumerator AttackSpecial1()
    {
        m_enemy.PlayAction("Attack", false);
        m_enemy.SetState("Idle");

        m_targetCases.Clear();
        var indexes = new List<int>
        {
            0, 1, 2, 3, 4, 5, 6, 7, 8
        };

        // RockCount must be at most 9. Each pick removes its index from the list, so a tenth pick
        // would read from an empty list.
        for (var i = 0; i < RockCount; i++)
        {
            var index = indexes[Random.Range(0, indexes.Count)];
            indexes.Remove(index);
            var targetCase = MainGameplay.Instance.Board.Cases[index];
            m_targetCases.Add(targetCase);

            var rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, Attack.BulletResource);
            rock.Hide();
            m_rocks.Add(rock);
        }

        foreach (var boardCase in m_targetCases)
        {
            CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 2f);
            yield return new WaitForSeconds(0.3f);
        }

        // Example with RockCount 3: markers appear at 0, 0.3 and 0.6 s and each lasts 2 s. After
        // this 1 s wait the rocks land at about 1.9, 2.4 and 2.9 s.
        yield return new WaitForSeconds(1f);

        for (var i = 0; i < m_rocks.Count; i++)
        {
            m_rocks[i].Initialize(m_targetCases[i], false);
            m_rocks[i].Show();
            if (m_targetCases.Count > i)
            {
                // Damage is checked 0.5 s after the rock shows. It runs on MainGameplay so the
                // reveal loop keeps going.
                MainGameplay.Instance.StartCoroutine(CheckDamage(m_targetCases[i], 0.5f));
            }

            BaseGameEvent.ShakeCameraLittle(0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    protected IEnumerator CheckDamage(BoardCase boardCase, float time)
    {
        yield return new WaitForSeconds(time);
        if (boardCase.CurrentGroup != null)
        {
            boardCase.CurrentGroup.AreaDamage(GetDamage(Attack.AttackValue));
            boardCase.CurrentGroup.MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.3f);
        }
    }

    protected override IEnumerator Attack1()
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/sandElemental/SFX_SandElemental_attack_02");
        SoundsManager.PlaySound("event:/SFX/Enemy/sandElemental/SFX_SandElemental_attack_block_invocation_bark_01");
        m_enemy.SetState("IdleStorm");
        var sandStorm = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Sandstorm);
        LeanTween.alpha(sandStorm, 1, 0.8f);
        for (var i = 0; i < 50; i++)
        {
            // The same random value drifts the bullet sideways and tilts its sprite by random ×
            // 180 degrees, at most 18 degrees either way.
            var random = Random.Range(-0.1f, 0.1f);
            var bullet = ResourcesManager.Instance.Instantiate<Bullet>(ResourcesCollection.Fight, ResourcesFight.BulletSandStorm);
            bullet.Damage = GetDamage(SandStormDamage);
            bullet.Direction = new Vector3(random, -1, 0);
            bullet.transform.rotation = Quaternion.Euler(new Vector3(0, 0, random * 180));
            bullet.transform.position = m_enemy.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.1f, 0.5f), 0);
            // Alpha is set to 0 at once, then faded to 1 over 0.2 s.
            LeanTween.alpha(bullet.gameObject, 0, 0);
            LeanTween.alpha(bullet.gameObject, 1, 0.2f);
            BaseGameEvent.ShakeCameraLittle(0.2f);
            // Fifty waits of 0.05 to 0.075 s make the volley last about 2.5 to 3.75 s.
            yield return new WaitForSeconds(Random.Range(0.05f, 0.075f));
        }

        yield return new WaitForSeconds(2f);
        LeanTween.alpha(sandStorm, 0, 1f);
        Object.Destroy(sandStorm, 1f);
        m_enemy.SetState("IdleFat");
        foreach (var rock in m_rocks)
        {
            // Unity's overloaded null check also treats destroyed rocks as null, so those are
            // skipped.
            if (rock != null)
                rock.DestroyRock();
        }

        m_rocks.Clear();
    }
}
