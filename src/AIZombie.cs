/*
 * Drives an enemy made of a random crowd of zombie sprites that share one life pool and attack by
 * throwing their heads down a column. BackstageInitialisation spawns the zombies, and BeforeStart
 * splits the maximum life into equal shares, one per zombie. Each AttackCase first kills one
 * zombie if life has dropped past the next share. Thrown heads call OnHeadReturn when destroyed,
 * which gives the head back to its zombie. m_killedIndexes and m_headLessIndexes hold indexes into
 * m_zombies and steer GetNewIndex, and DeathRoutine kills the remaining zombies and clears the
 * heads.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Hashmap;

public class AIZombie : BaseAI
{
    public AIAttackDefinition Attack;

    public float DelayLaunch = 0.2f;
    public float DelayHeadDamage = 0.5f;
    public int MinZombieCount = 4;
    public int MaxZombieCount = 8;
    public int MaxZombiePositions = 10;

    List<ActorViewStandAlone> m_zombies = new List<ActorViewStandAlone>();

    /// <summary>
    /// Zombies already killed; they are never picked again and are ignored when heads return.
    /// </summary>
    List<int> m_killedIndexes = new List<int>();
    /// <summary>
    /// Zombies whose head is in flight; an index is removed again by OnHeadReturn.
    /// </summary>
    List<int> m_headLessIndexes = new List<int>();

    /// <summary>
    /// Every created head, kept so DeathRoutine can fade and destroy the ones still alive.
    /// </summary>
    List<BulletHead> m_heads = new List<BulletHead>();

    int m_lifeValuePerZombie = 0;
    int m_nextLifeTreshold = 0;


    int m_zombieCount = 0;

    /// <summary>
    /// Slots 0 and 1 give the attack, the action list and the two delays. Slots 2 to 4 give the
    /// zombie count range and how many position slots to read, so AIParams needs at least five
    /// entries.
    /// </summary>
    public AIZombie(EnemyView enemy) : base(enemy)
    {
        var infos = enemy.Informations.AIParams;
        Attack            = infos[0].AttackDefinition;
        ListActions       = infos[1].ListSequenceActions;
        DelayLaunch       = infos[0].FloatValue;
        DelayHeadDamage   = infos[1].FloatValue;
        MinZombieCount    = infos[2].IntValue;
        MaxZombieCount    = infos[3].IntValue;
        MaxZombiePositions = infos[4].IntValue;
    }

    public override void BackstageInitialisation()
    {
        // The enemy's own sprite is cleared, and the spawned zombies form its visual instead.
        m_enemy.SpriteRenderer.sprite = null;
        Transform zombies = m_enemy.transform.Find("VisualZombie(Clone)");
        GameObject zombieTemplate = zombies.Find("ZombieTemplate").gameObject;
        List<Transform> zombiePositions = new List<Transform>();
        // The first MaxZombiePositions children of the visual serve as spawn slots, shuffled so
        // zombies land in random spots.
        for (int i = 0; i < this.MaxZombiePositions; i++)
        {
            zombiePositions.Add(zombies.GetChild(i));
        }
        Shuffle(zombiePositions);
        // Random.Range with ints excludes its upper bound, hence the +1: Min 4 and Max 8 give 4 to
        // 8 zombies.
        m_zombieCount = Random.Range(this.MinZombieCount, this.MaxZombieCount + 1);
        for (int i = 0; i < this.m_zombieCount; i++)
        {
            m_zombies.Add(GameObject.Instantiate(zombieTemplate).GetComponent<ActorViewStandAlone>());
            // Zombies beyond the number of slots are still created and counted, but they stay
            // unparented.
            if (i < zombiePositions.Count)
            {
                m_zombies[i].transform.SetParent(zombiePositions[i].transform, false);
                m_zombies[i].transform.localPosition = new Vector3(0,0.05f,0);
            }
        }

        List<ColorModifier> bodies = new List<ColorModifier>();

        foreach (ActorViewStandAlone zombie in m_zombies)
        {
            bodies.Add(zombie.GetComponent<ColorModifier>());
        }
        // Registering the ColorModifiers lets the enemy apply its color effects to every zombie.
        m_enemy.AddBodies(bodies);

        // The template is hidden only after cloning, so the clones, made while it was active, stay
        // visible.
        zombieTemplate.SetActive(false);
    }

    public override void BeforeStart()
    {
        // With LifeMax 100 and 6 zombies, each zombie is worth ceil(16.67) = 17 life, and the
        // first threshold is 83.
        m_lifeValuePerZombie = Mathf.CeilToInt((float)m_enemy.LifeMax / m_zombieCount);
        m_nextLifeTreshold = Mathf.CeilToInt((float)m_enemy.LifeMax - m_lifeValuePerZombie);
    }

    protected override IEnumerator AttackCase(int index)
    {
        // Zombie deaths are applied here, at the start of each attack, rather than when damage is
        // taken.
        CheckDeath();
        yield return new WaitForSeconds(DelayLaunch);

        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];

        // Only a zombie that still has its head may throw. With no fallback, the attack is skipped
        // if every living zombie is headless.
        int zombieIndex = GetNewIndex(true, false);

        if (zombieIndex == -1)
        {
            yield break;
        }
        m_headLessIndexes.Add(zombieIndex);
        m_zombies[zombieIndex].SetState("IdleHeadless");
        m_zombies[zombieIndex].PlayAction("LaunchHead", false);
        SoundsManager.PlaySound("event:/SFX/Enemy/zombie/SFX_Zombies_attack_01a");
        yield return new WaitForSeconds(1);

        BulletHead head = CreateHead(zombieIndex);
        // The head falls 1 unit over 0.2 s to land 0.2 units above row 2 of the targeted column,
        // then bobs once before moving down.
        Vector3 basePosition = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, 2).transform.position + new Vector3(0, 0.2f, 0);
        head.transform.position = basePosition + new Vector3(0, 1f, 0);
        LeanTween.moveY(head.gameObject, basePosition.y, 0.2f).setEaseInSine();
        BaseGameEvent.ShakeCameraLittle(0.2f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveY(head.gameObject, basePosition.y + 0.02f, 0.1f).setLoopPingPong(1);
        SoundsManager.PlaySound("event:/SFX/Enemy/zombie/SFX_Zombies_attack_01b");
        yield return new WaitForSeconds(0.2f);
        head.StartMoving();
    }

    public BulletHead CreateHead(int headIndex)
    {
        BulletHead head = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource).GetComponent<BulletHead>();
        head.Damage = GetDamage(Attack.AttackValue, false);
        head.Speed = Attack.BulletSpeed;
        head.Direction = Vector2.down;
        head.AttackDelay = DelayHeadDamage;
        head.HeadIndex = headIndex;
        // When the head is destroyed, its index is passed back so the right zombie gets its head
        // again.
        head.OnDestroy = OnHeadReturn;

        m_heads.Add(head);

        return head;
    }

    public void OnHeadReturn(int index)
    {
        // A killed zombie, or one whose object is gone, is left as it is instead of being reset to
        // Idle.
        if (m_killedIndexes.Contains(index) || m_zombies[index] == null)
        {
            return;
        }
        m_zombies[index].SetState("Idle");
        m_zombies[index].PlayAction("GetHead", false);

        if (m_headLessIndexes.Contains(index))
        {
            m_headLessIndexes.Remove(index);
        }
    }

    /// <summary>
    /// Picks a random living zombie, and withHead excludes headless ones. If none qualifies and
    /// onFailUseHeadless is set, it retries once with withHead false, accepting any living zombie;
    /// otherwise it returns -1.
    /// </summary>
    private int GetNewIndex(bool withHead, bool onFailUseHeadless = true)
    {
        List<int> available = new List<int>();
        for (int i = 0; i < m_zombieCount; i++)
        {
            if (m_killedIndexes.Contains(i))
            {
                continue;
            }

            if (withHead && m_headLessIndexes.Contains(i))
            {
                continue;
            }

            available.Add(i);
        }

        if (available.Count <= 0)
        {
            if (onFailUseHeadless && withHead)
            {
                return GetNewIndex(false);
            }
            else
            {
                return -1;
            }
        }

        return available[Random.Range(0, available.Count)];
    }

    private void CheckDeath()
    {
        // Only one zombie dies per call even if life fell past several thresholds. For example,
        // with threshold 83 and life 60, one zombie dies and the threshold becomes 66; the next
        // call kills another.
        if (m_enemy.Life > m_nextLifeTreshold)
        {
            return;
        }

        m_nextLifeTreshold -= m_lifeValuePerZombie;

        // Zombies with heads are preferred, with headless ones as the fallback.
        int zombieIndex = GetNewIndex(true);
        if (zombieIndex == -1)
        {
            return;
        }
        m_killedIndexes.Add(zombieIndex);
        MainGameplay.Instance.StartCoroutine(KillEnum(m_zombies[zombieIndex].SpriteRenderer));
    }

    internal override IEnumerator DeathRoutine()
    {
        int zombieIndex = GetNewIndex(true);
        if (zombieIndex == -1)
        {
            yield break;
        }
        // Each pass marks one more zombie killed, so the loop ends once GetNewIndex finds none
        // alive.
        while (zombieIndex != -1)
        {
            m_killedIndexes.Add(zombieIndex);
            MainGameplay.Instance.StartCoroutine(KillEnum(m_zombies[zombieIndex].SpriteRenderer));
            zombieIndex = GetNewIndex(true);
        }

        // Walks backwards so RemoveAt does not shift heads not yet visited. Each live head fades
        // with the zombies and is destroyed after 0.9 s.
        for (int i = m_heads.Count - 1; i >= 0; i--)
        {
            if (m_heads[i] != null)
            {
                MainGameplay.Instance.StartCoroutine(KillEnum(m_heads[i].SpriteRenderer));
                GameObject.Destroy(m_heads[i].gameObject, 0.9f);
                m_heads.RemoveAt(i);
            }
        }
        // Keeps the routine open for 0.7 s while the death tweens play.
        yield return new WaitForSeconds(0.7f);
    }


    /// <summary>
    /// Plays one death animation: a flash to white with a small hop, then after 0.4 s a shrink, a
    /// fade-out and a drift up and right over 0.5 s.
    /// </summary>
    IEnumerator KillEnum(SpriteRenderer enemyVisual)
    {
        if (enemyVisual == null)
        {
            yield break;
        }

        LeanTween.color(enemyVisual.gameObject, Color.white, 0.3f);
        LeanTween.moveY(enemyVisual.gameObject, enemyVisual.transform.position.y +0.055f, 0.1f);
        LeanTween.moveY(enemyVisual.gameObject, enemyVisual.transform.position.y, 0.1f).setDelay(0.1f);

        SoundsManager.PlaySound("event:/SFX/Enemy/zombie/SFX_Zombies_death_01");
        SoundsManager.PlaySound("event:/SFX/Enemy/zombie/SFX_Zombies_death_bark_01");

        yield return new WaitForSeconds(0.4f);
        // The sprite may have been destroyed during the wait, so it is checked again before the
        // second set of tweens.
        if (enemyVisual == null)
        {
            yield break;
        }
        LeanTween.scale(enemyVisual.gameObject, Vector3.zero, 0.5f).setEaseInBounce();
        LeanTween.color(enemyVisual.gameObject, new Color(1, 1, 1, 0), 0.5f);
        LeanTween.moveY(enemyVisual.gameObject, enemyVisual.transform.position.y + 0.6f, 0.5f).setEaseInOutCubic();
        LeanTween.moveX(enemyVisual.gameObject, enemyVisual.transform.position.x + 0.15f, 0.5f).setEaseInOutQuad();
        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// Fisher–Yates shuffle: Next(i, Count) excludes Count, so each element swaps with itself or a
    /// later one.
    /// </summary>
    void Shuffle<T>(List<T> list)
    {
        System.Random rng = new System.Random();
        for (var i = 0; i < list.Count; i++)
        {
            Swap(list, i, rng.Next(i, list.Count));
        }
    }

    void Swap<T>(List<T> list, int index, int newIndex)
    {
        T val = list[index];
        list[index] = list[newIndex];
        list[newIndex] = val;
    }
}
