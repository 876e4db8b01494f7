using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alquerque enemy: fires a laser along one line of the board, a row, a column or a diagonal as on
/// an alquerque board, alternating blue and pink beams.
/// </summary>
public class AIAlquerque : BaseAI
{
    public AIAttackDefinition Attack;
    public float DelayLaser = 1f;
    public float LaserDuration = 1f;

    /// <summary>
    /// Board indices of the eight lines: three rows, three columns and the two diagonals.
    /// </summary>
    private static readonly int[][] s_lines =
    {
        new[] { 0, 3, 6 },
        new[] { 1, 4, 7 },
        new[] { 2, 5, 8 },
        new[] { 0, 1, 2 },
        new[] { 3, 4, 5 },
        new[] { 6, 7, 8 },
        new[] { 0, 4, 8 },
        new[] { 2, 4, 6 },
    };

    private bool m_blueLaser = true;

    public AIAlquerque(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fields = enemy.Informations.AIParams;
        Attack = fields[0].AttackDefinition;
        ListActions = fields[1].ListSequenceActions;
        DelayLaser = fields[0].FloatValue;
        LaserDuration = fields[1].FloatValue;
    }

    protected override IEnumerator Attack1()
    {
        yield return LaserLine(s_lines[Random.Range(0, s_lines.Length)]);
    }

    /// <summary>
    /// Fires along a random line that goes through the given case.
    /// </summary>
    protected override IEnumerator AttackCase(int index)
    {
        var lines = new List<int[]>();
        foreach (int[] line in s_lines)
        {
            if (System.Array.IndexOf(line, index) != -1)
            {
                lines.Add(line);
            }
        }
        yield return LaserLine(lines[Random.Range(0, lines.Count)]);
    }

    private IEnumerator LaserLine(int[] line)
    {
        var cases = MainGameplay.Instance.Board.Cases;
        foreach (int index in line)
        {
            CreateTarget(cases[index].transform.position, ResourcesFight.TargetNaval, DelayLaser);
        }

        m_enemy.PlayAction("Attack", false);
        yield return new WaitForSeconds(DelayLaser);

        var laser = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, m_blueLaser ? ResourcesFight.AlquerqueLaserBlue : ResourcesFight.AlquerqueLaserPink);
        m_blueLaser = !m_blueLaser;
        AddGameplayGameObject(laser.gameObject);

        // The beam runs half a case past both ends of the line.
        Vector3 start = cases[line[0]].transform.position;
        Vector3 end = cases[line[2]].transform.position;
        Vector3 overshoot = (end - start) * 0.25f;
        laser.transform.position = start - overshoot;
        laser.StartLaser();
        MainGameplay.Instance.StartCoroutine(StopLaser(laser, LaserDuration));
        BaseGameEvent.ShakeCameraLittle(0.2f);

        foreach (int index in line)
        {
            BoardCase boardCase = cases[index];
            if (boardCase.CurrentGroup != null && boardCase.CanDamage(GetDamage(Attack.AttackValue)))
            {
                boardCase.DoDamage(GetDamage(Attack.AttackValue));
            }
        }

        while (laser.IsShooting())
        {
            laser.DrawLaser(start - overshoot, end + overshoot);
            yield return new WaitForEndOfFrame();
        }

        Object.Destroy(laser.gameObject);
        m_enemy.SetState("Idle");
    }

    private IEnumerator StopLaser(LaserBeam laser, float delay)
    {
        yield return new WaitForSeconds(delay);
        laser.StopLaser();
    }
}
