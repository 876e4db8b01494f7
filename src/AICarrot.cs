/*
 * Drives an enemy that burrows onto a board case and fires bullets at the neighbouring cases.
 * AttackCase hides the enemy and moves it onto the chosen case. It hits and displaces any group
 * standing there, blocks the case, records which of four directions stay on the board, and then
 * runs AttackCycle. AttackSpecial1 replays that cycle from the last recorded case without waiting,
 * ReturnToStartPosition moves the enemy home, and Clean releases the blocked case. m_directions,
 * m_bulletOrientation and m_dirAvailable are parallel lists in the order Down, Left, Up, Right, so
 * one index gives a direction, its bullet rotation and whether it is allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICarrot : BaseAI
{
    public AttackType BodyDamage;
    public float CarrotsPerSec;
    public AIAttackDefinition Attack;

    /// <summary>
    /// The case the enemy currently occupies. It is kept after returning home, so the next
    /// AttackCase or Clean can still unblock it.
    /// </summary>
    private BoardCase m_boardCase;
    private List<Vector2> m_directions = new List<Vector2>();
    private List<bool> m_dirAvailable = new List<bool>();
    private List<Vector3> m_bulletOrientation = new List<Vector3>();

    /// <summary>
    /// AIParams is read by position. Entry 0 supplies both the bullet attack and the body damage,
    /// and entry 1 supplies both the action sequence and the delay before each shot.
    /// </summary>
    public AICarrot(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fieldData = enemy.Informations.AIParams;
        this.Attack = fieldData[0].AttackDefinition;
        this.ListActions = fieldData[1].ListSequenceActions;
        this.BodyDamage = fieldData[0].AttackTypeValue;
        this.CarrotsPerSec = fieldData[1].FloatValue;
    }

    public override void BeforeStart()
    {
        SetupDirAndRotation();
        m_startPosition = m_enemy.transform.position;
    }
    protected override IEnumerator Start()
    {
        yield return DefaultAIBehavior(ListActions);
    }

    protected override IEnumerator AttackCase(int index)
    {
        // The enemy stays unattackable for the whole dive; in this class only
        // ReturnToStartPosition sets it back.
        m_enemy.Attackable = false;
        // The previous case is released before a new one is taken, so this enemy keeps at most one
        // case blocked.
        if (m_boardCase != null)
            m_boardCase.Blocked = false;
        m_boardCase = MainGameplay.Instance.Board.Cases[index];
        m_enemy.PlayAction("Hide", false);
        m_enemy.SetState("Hided");
        CreateTarget(m_boardCase.transform.position, ResourcesFight.TargetAnimation);
        yield return new WaitForSeconds(m_enemy.GetActionDuration("Hide"));
        m_enemy.transform.position = m_boardCase.transform.position;
        // Sinks the sprite by 0.1 so it sits inside the case; ReturnToStartPosition undoes this by
        // zeroing the sprite's local position.
        m_enemy.SpriteRenderer.transform.position += new Vector3(0, -0.1f, 0);
        yield return new WaitForSeconds(0.5f);

        m_enemy.PlayAction("Show", false);
        m_enemy.SetState("Idle");

        BaseGameEvent.ShakeCameraLittle();
        // A group on the landing case takes body damage and is flung to a free case. The case is
        // then blocked so nothing moves onto it while the enemy is there.
        if (m_boardCase.CurrentGroup != null)
        {
            m_boardCase.DoDamage(GetDamage(BodyDamage));
            m_boardCase.CurrentGroup.MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.3f);
        }
        m_boardCase.Blocked = true;

        // Must run before AttackCycle, which only shoots in the directions this marks as allowed.
        GetDirectionsWithIndex(index);

        yield return new WaitForSeconds(m_enemy.GetActionDuration("Show"));

        yield return AttackCycle();

        // If the enemy died during the cycle, Clean releases the case it was holding.
        if (m_enemy.Life <= 0)
            Clean();
    }

    protected override IEnumerator AttackSpecial1()
    {
        // Started on MainGameplay and not awaited, so this action ends at once while the shots
        // continue. It reuses the directions from the last AttackCase; if none has run, the list
        // is empty and the cycle fires nothing.
        MainGameplay.Instance.StartCoroutine(AttackCycle());
        yield break;
    }

    protected override IEnumerator ReturnToStartPosition()
    {
        m_enemy.PlayAction("Hide", false);
        m_enemy.SetState("Hided");
        yield return new WaitForSeconds(m_enemy.GetActionDuration("Hide"));
        m_enemy.transform.position = m_startPosition;
        m_enemy.SpriteRenderer.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.5f);

        m_enemy.PlayAction("Show", false);
        m_enemy.SetState("Idle");
        // Once the enemy is back home, it no longer holds the case, so the case is released.
        if (m_boardCase != null)
            m_boardCase.Blocked = false;

        yield return new WaitForSeconds(0.2f);

        m_enemy.Attackable = true;
    }

    private void SetupDirAndRotation()
    {
        m_directions.Clear();
        m_bulletOrientation.Clear();
        m_directions.Add(new Vector2(0, -1));
        m_bulletOrientation.Add(new Vector3(0, 0, 0));
        m_directions.Add(new Vector2(-1, 0));
        m_bulletOrientation.Add(new Vector3(0, 0, -90));
        m_directions.Add(new Vector2(0, 1));
        m_bulletOrientation.Add(new Vector3(0, 0, 180));
        m_directions.Add(new Vector2(1, 0));
        m_bulletOrientation.Add(new Vector3(0, 0, 90));
    }

    /// <summary>
    /// Treats index as x * 3 + y on a 3 by 3 board, which matches the X and Y offsets AttackCycle
    /// uses. Example: index 4 allows all four directions, index 0 allows only Up and Right, and
    /// index 7 allows Down, Left and Up.
    /// </summary>
    private void GetDirectionsWithIndex(int index)
    {
        m_dirAvailable.Clear();
        m_dirAvailable.Add(index != 0 && index != 3 && index != 6); // Down
        m_dirAvailable.Add(index >= 3); // Left
        m_dirAvailable.Add(index != 2 && index != 5 && index != 8); // Up
        m_dirAvailable.Add(index < 6); // Right
    }

    /// <summary>
    /// For each allowed direction the cycle sets the attack state and marks the neighbouring case
    /// if it exists. It then waits CarrotsPerSec seconds and fires one bullet from the enemy's
    /// position along m_directions[l], rotated by m_bulletOrientation[l]. With all four allowed,
    /// that is four shots about CarrotsPerSec + 0.1 seconds apart.
    /// </summary>
    private IEnumerator AttackCycle()
    {
        for (int l = 0; l < m_dirAvailable.Count; l++)
        {
            if (!m_dirAvailable[l])
                continue;

            if (l == 0)
            {
                m_enemy.SetState("AttackDown");
                if (m_boardCase != null)
                {
                    BoardCase tile = MainGameplay.Instance.Board.GetCaseAt(m_boardCase.X, m_boardCase.Y - 1);
                    if (tile != null)
                    {
                        CreateTarget(tile.transform.position, ResourcesFight.TargetAnimation);
                    }
                }
            }
            else if (l == 1)
            {
                m_enemy.PlayAction("AttackLeft", false);
                m_enemy.SetState("AttackLeft");
                if (m_boardCase != null)
                {
                    BoardCase tile = MainGameplay.Instance.Board.GetCaseAt(m_boardCase.X - 1, m_boardCase.Y);
                    if (tile != null)
                    {
                        CreateTarget(tile.transform.position, ResourcesFight.TargetAnimation);
                    }
                }
            }
            else if (l == 2)
            {
                m_enemy.PlayAction("AttackUp", false);
                m_enemy.SetState("AttackUp");
                if (m_boardCase != null)
                {
                    BoardCase tile = MainGameplay.Instance.Board.GetCaseAt(m_boardCase.X, m_boardCase.Y + 1);
                    if (tile != null)
                    {
                        CreateTarget(tile.transform.position, ResourcesFight.TargetAnimation);
                    }
                }
            }
            else if (l == 3)
            {
                m_enemy.PlayAction("AttackRight", false);
                m_enemy.SetState("AttackRight");
                if (m_boardCase != null)
                {
                    BoardCase tile = MainGameplay.Instance.Board.GetCaseAt(m_boardCase.X + 1, m_boardCase.Y);
                    if (tile != null)
                    {
                        CreateTarget(tile.transform.position, ResourcesFight.TargetAnimation);
                    }
                }
            }
            yield return new WaitForSeconds(CarrotsPerSec);

            Bullet bullet = ThrowBullet(Attack.BulletResource, GetDamage(Attack.AttackValue), m_directions[l], -0.2f);
            bullet.transform.position = m_enemy.transform.position;
            bullet.Speed = Attack.BulletSpeed;
            bullet.transform.localRotation = Quaternion.Euler(m_bulletOrientation[l]);

            if (l == 3)
            {
                bullet.SortingOffset -= 100;
            }

            yield return new WaitForSeconds(0.1f);
        }

        m_enemy.PlayAction("AttackDown", false);
        m_enemy.SetState("Idle");
    }


    /// <summary>
    /// Only releases the occupied case; AttackCase calls it when life reaches zero after a cycle.
    /// </summary>
    public override void Clean()
    {
        if (m_boardCase != null)
            m_boardCase.Blocked = false;
    }
}
