/*
 * Runs a cup-swapping enemy. BeforeStart finds three cup views, two wisps and the shadows of cups
 * 1 and 3, and spawns one laser under each wisp with its collider off, so it must run before
 * Attack1. Attack1 lifts and lowers cups 1 and 3, swaps random pairs SwapCount times, then raises
 * those cups again and fires both lasers straight down for two seconds. Swap motion runs in
 * coroutines started on MainGameplay.Instance, so Attack1 only waits fixed times for it. A Life
 * check after most waits ends the sequence once the enemy dies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGameMonte : BaseAI
{
    public float SwapDelay;
    public float DelayReveal;
    public int SwapCount = 5;
    /// <summary>
    /// Index 0 to 2 of the cup picked last by GetRandomCup. -1 means none, and Attack1 resets it
    /// before each pair so that the second pick differs from the first.
    /// </summary>
    private int m_cupTaken = -1;
    private Vector3[] m_cupPositions = new Vector3[3];
    private ActorViewStandAlone m_wisp1;
    private ActorViewStandAlone m_wisp2;
    private ActorViewStandAlone m_cupView1;
    private ActorViewStandAlone m_cupView2;
    private ActorViewStandAlone m_cupView3;
    private ActorViewStandAlone m_cupShadow1;
    private ActorViewStandAlone m_cupShadow3;
    private LaserBeam m_laser1;
    private LaserBeam m_laser2;
    private Collider2D m_laser1Collider;
    private Collider2D m_laser2Collider;
    public AIAttackDefinition Attack;

    /// <summary>
    /// Reads AIParams by position, so the list needs at least three entries. Entry 0 gives Attack
    /// and SwapDelay, entry 1 gives ListActions and DelayReveal, and entry 2 gives SwapCount,
    /// replacing its default of 5.
    /// </summary>
    public AIGameMonte(EnemyView enemy) : base(enemy)
    {
        List<FieldData> fields = enemy.Informations.AIParams;
        this.Attack = fields[0].AttackDefinition;
        this.ListActions = fields[1].ListSequenceActions;
        this.SwapDelay = fields[0].FloatValue;
        this.DelayReveal = fields[1].FloatValue;
        this.SwapCount = fields[2].IntValue;
    }

    public override void BackstageInitialisation()
    {
        m_enemy.SpriteRenderer.sprite = null;
    }

    public override void BeforeStart()
    {
        m_enemy.HideShadow(0f);
        // Cup1, Cup2, Cup3, Wisp1 and Wisp2 must exist as children of the sprite renderer's
        // transform. Cups 1 and 3 also need a first child that holds their shadow view.
        m_cupView1 = m_enemy.SpriteRenderer.transform.Find("Cup1").GetComponent<ActorViewStandAlone>();
        m_cupView2 = m_enemy.SpriteRenderer.transform.Find("Cup2").GetComponent<ActorViewStandAlone>();
        m_cupView3 = m_enemy.SpriteRenderer.transform.Find("Cup3").GetComponent<ActorViewStandAlone>();
        m_cupShadow1 = m_cupView1.transform.GetChild(0).GetComponent<ActorViewStandAlone>();
        m_cupShadow3 = m_cupView3.transform.GetChild(0).GetComponent<ActorViewStandAlone>();
        m_wisp1 = m_enemy.SpriteRenderer.transform.Find("Wisp1").GetComponent<ActorViewStandAlone>();
        m_wisp2 = m_enemy.SpriteRenderer.transform.Find("Wisp2").GetComponent<ActorViewStandAlone>();
        // Each laser is parented to a marker under its wisp and zeroed there, so it travels with
        // that wisp. Its collider stays off until the beam fires.
        m_laser1 = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.BlueLaser);
        m_laser1.GetComponent<MagicBarrier>().Damage = GetDamage(Attack.AttackValue, false);
        m_laser1.transform.parent = m_wisp1.transform.Find("LaserBeamPosition1");
        m_laser1.transform.localPosition = Vector3.zero;
        m_laser1Collider = m_laser1.GetComponent<BoxCollider2D>();
        m_laser1Collider.enabled = false;
        m_laser2 = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.BlueLaser);
        m_laser2.GetComponent<MagicBarrier>().Damage = GetDamage(Attack.AttackValue, false);
        m_laser2.transform.parent = m_wisp2.transform.Find("LaserBeamPosition2");
        m_laser2.transform.localPosition = Vector3.zero;
        m_laser2Collider = m_laser2.GetComponent<BoxCollider2D>();
        m_laser2Collider.enabled = false;
        m_cupPositions[0] = m_cupView1.transform.position;
        m_cupPositions[1] = m_cupView2.transform.position;
        m_cupPositions[2] = m_cupView3.transform.position;
        List<ColorModifier> bodies = new List<ColorModifier>();
        bodies.Add(m_cupView1.GetComponent<ColorModifier>());
        bodies.Add(m_cupView2.GetComponent<ColorModifier>());
        bodies.Add(m_cupView3.GetComponent<ColorModifier>());
        bodies.Add(m_wisp1.GetComponent<ColorModifier>());
        bodies.Add(m_wisp2.GetComponent<ColorModifier>());
        Debug.Log(bodies.Count);
        m_enemy.AddBodies(bodies);
    }

    protected override IEnumerator Attack1()
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/monte/SFX_Monte_preparation_01");
        // From here on the wisps ride inside cups 1 and 3, so the lasers fire wherever the swaps
        // leave those two cups. Cup 2 carries no wisp.
        m_wisp1.transform.SetParent(m_cupView1.transform);
        m_wisp2.transform.SetParent(m_cupView3.transform);
        m_cupView1.SetState("FloatCycle");
        m_cupView1.PlayAction("Attack");
        m_cupShadow1.SetState("FloatCycle");
        m_cupShadow1.PlayAction("Attack");
        m_cupView3.SetState("FloatCycle");
        m_cupView3.PlayAction("Attack");
        m_cupShadow3.SetState("FloatCycle");
        m_cupShadow3.PlayAction("Attack");
        yield return new WaitForSeconds(1.04f);
        if (m_enemy.Life <= 0)
            yield break;
        m_cupView1.SetState("Idle");
        m_cupView1.PlayAction("Down");
        m_cupShadow1.SetState("Idle");
        m_cupView3.SetState("Idle");
        m_cupView3.PlayAction("Down");
        m_cupShadow3.SetState("Idle");
        yield return new WaitForSeconds(1.2f);
        if (m_enemy.Life <= 0)
            yield break;
        // Each round picks two distinct cups and waits 0.25 s inside Swap plus SwapDelay. With
        // SwapCount 5 and SwapDelay 0.3, that is 5 × 0.55 = 2.75 s of shuffling.
        for (int i = 0; i < SwapCount; i++)
        {
            m_cupTaken = -1;
            ActorViewStandAlone m_firstCup = GetRandomCup();
            ActorViewStandAlone m_secondCup = GetRandomCup();
            SoundsManager.PlaySound("event:/SFX/Enemy/monte/SFX_Monte_preparation_01");
            yield return Swap(m_firstCup, m_secondCup);
            yield return new WaitForSeconds(SwapDelay);
        }
        yield return new WaitForSeconds(DelayReveal);
        m_cupView1.SetState("FloatCycle");
        m_cupView1.PlayAction("Attack");
        m_cupShadow1.SetState("FloatCycle");
        m_cupShadow1.PlayAction("Attack");
        m_cupView3.SetState("FloatCycle");
        m_cupView3.PlayAction("Attack");
        m_cupShadow3.SetState("FloatCycle");
        m_cupShadow3.PlayAction("Attack");
        m_wisp1.SetState("Idle");
        m_wisp2.SetState("Idle");
        yield return new WaitForSeconds(0.5f);
        if (m_enemy.Life <= 0)
            yield break;
        SoundsManager.PlaySound("event:/SFX/Enemy/monte/SFX_Monte_attack_01");
        m_wisp1.SetState("AttackCycle");
        m_wisp2.SetState("AttackCycle");
        // StopLaser runs separately with a 2 s delay. It turns the colliders off and stops both
        // beams, which ends the drawing loop below through IsShooting.
        m_laser1.StartLaser();
        m_laser2.StartLaser();
        StartRoutine(StopLaser(2));
        m_laser1Collider.enabled = true;
        m_laser2Collider.enabled = true;
        BaseGameEvent.ShakeCameraBig(0.2f);
        while (m_laser1.IsShooting())
        {
            // Each beam is redrawn every frame from its current position, pointing straight down.
            m_laser1.DrawLaser(m_laser1.transform.position, m_laser1.transform.position + new Vector3(0, -1, 0));
            m_laser2.DrawLaser(m_laser2.transform.position, m_laser2.transform.position + new Vector3(0, -1, 0));
            yield return new WaitForEndOfFrame();
            // This uses break rather than yield break, so a dying enemy still returns the wisps
            // and cups to idle below before the next Life check ends the routine.
            if (m_enemy.Life <= 0)
                break;
        }
        m_wisp1.SetState("Idle");
        m_wisp2.SetState("Idle");
        m_cupView1.PlayAction("Down");
        m_cupView3.PlayAction("Down");
        yield return new WaitForSeconds(1.04f);
        if (m_enemy.Life <= 0)
            yield break;
        SoundsManager.PlaySound("event:/SFX/Enemy/monte/SFX_Monte_preparation_01");
        m_cupView1.PlayAction("Turn");
        m_cupView2.PlayAction("Turn");
        m_cupView3.PlayAction("Turn");
        m_cupView1.SetState("Idle");
        m_cupView3.SetState("Idle");
        m_cupShadow1.SetState("Idle");
        m_cupShadow3.SetState("Idle");
        yield return new WaitForSeconds(1.5f);
        if (m_enemy.Life <= 0)
            yield break;
    }

    protected IEnumerator StopLaser(float delay)
    {
        yield return new WaitForSeconds(delay);
        m_laser1Collider.enabled = false;
        m_laser2Collider.enabled = false;
        m_laser1.StopLaser();
        m_laser2.StopLaser();
    }

    protected IEnumerator Swap(ActorViewStandAlone cup1, ActorViewStandAlone cup2)
    {
        // An integer Range(0, 2) yields 0 or 1, which decides which cup arcs over and which one
        // slides. Both target positions are read now, before either tween has moved anything.
        int rng = UnityEngine.Random.Range(0, 2);
        if (rng == 0)
        {
            StartRoutine(JumpTo(cup1.gameObject, cup2.transform.position));
            StartRoutine(SlideTo(cup2.gameObject, cup1.transform.position));
        }
        else
        {
            StartRoutine(JumpTo(cup2.gameObject, cup1.transform.position));
            StartRoutine(SlideTo(cup1.gameObject, cup2.transform.position));
        }
        // Both x tweens last 0.25 s, so this wait lets the swap finish before Attack1 picks the
        // next pair.
        yield return new WaitForSeconds(0.25f);
    }
    private ActorViewStandAlone GetRandomCup()
    {
        // Example: with m_cupTaken at -1 nothing is removed, so 0, 1 or 2 can come out, say 1. The
        // next call removes 1 and picks from 0 and 2.
        List<int> possibleNumber = new List<int> { 0, 1, 2 };
        if (possibleNumber.Contains(m_cupTaken))
        {
            possibleNumber.Remove(m_cupTaken);
        }
        m_cupTaken = possibleNumber[UnityEngine.Random.Range(0, possibleNumber.Count)];
        if (m_cupTaken == 0)
            return m_cupView1;
        else if (m_cupTaken == 1)
            return m_cupView2;
        else
            return m_cupView3;
    }

    protected IEnumerator JumpTo(GameObject item, Vector3 position)
    {
        // The cup rises 0.5 above the target height in 0.15 s while sliding sideways for 0.25 s.
        // It then drops back over the remaining 0.1 s, so both axes land together at 0.25 s.
        LeanTween.moveY(item, position.y + 0.5f, 0.15f);
        LeanTween.moveX(item, position.x, 0.25f);
        yield return new WaitForSeconds(0.15f);
        LeanTween.moveY(item, position.y, 0.1f);
        BaseGameEvent.ShakeCameraBig(0.1f);
    }

    protected IEnumerator SlideTo(GameObject item, Vector3 position)
    {
        LeanTween.moveX(item, position.x, 0.25f);
        yield break;
    }

    void StartRoutine(IEnumerator routine)
    {
        // Routines run on MainGameplay.Instance, so they proceed independently of the routine that
        // started them.
        MainGameplay.Instance.StartCoroutine(routine);
    }
}
