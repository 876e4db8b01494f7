/*
 * Controls a three-headed enemy whose attack fires one splitting fireball from a randomly chosen
 * head. BeforeStart caches the world positions of three child markers. Attack1 uses one random
 * number to pick both the animation suffix and the spawn position, so the fireball leaves the head
 * that animates.
 */
using System.Collections;
using UnityEngine;

public class AICerberus : BaseAI
{
    public AttackType LittleFireballDamage;
    public AIAttackDefinition Attack;
    public float LittleFireballSpeed = 1f;
    /// <summary>
    /// Indexed 0 left, 1 middle, 2 right, matching rng in Attack1. The positions are captured once,
    /// so they do not follow later movement of the sprite.
    /// </summary>
    private Vector3[] m_headPositions = new Vector3[3];

    public AICerberus(EnemyView enemy) : base(enemy)
    {
        var fieldData = enemy.Informations.AIParams;
        this.Attack = fieldData[0].AttackDefinition;
        this.ListActions = fieldData[1].ListSequenceActions;
        LittleFireballSpeed = fieldData[0].FloatValue;
        LittleFireballDamage = fieldData[1].AttackTypeValue;
    }

    public override void BeforeStart()
    {
        m_headPositions[0] = m_enemy.SpriteRenderer.transform.Find("HeadPosition_Left").position;
        m_headPositions[1] = m_enemy.SpriteRenderer.transform.Find("HeadPosition_Middle").position;
        m_headPositions[2] = m_enemy.SpriteRenderer.transform.Find("HeadPosition_Right").position;
    }

    protected override IEnumerator Attack1()
    {
        string action = "Attack";
        // The integer Random.Range excludes the upper bound, so rng is 0, 1 or 2 and always
        // matches exactly one branch and one head.
        int rng = Random.Range(0, 3);
        if (rng == 0)
        {
            action += "Left";
        }
        else if (rng == 1)
        {
            action += "Middle";
        }
        else if (rng == 2)
        {
            action += "Right";
        }

        m_enemy.PlayAction(action, false);

        SoundsManager.PlaySound("event:/SFX/Enemy/cerberus/SFX_Cerberus_attack_01");

        // The bullet appears 0.8 seconds after the head's attack animation starts.
        yield return new WaitForSeconds(0.8f);

        var bullet = ResourcesManager.Instance.Instantiate<BulletSplitCursed>(ResourcesCollection.Fight, ResourcesFight.BulletCerberus);
        bullet.Speed = Attack.BulletSpeed;
        bullet.Damage = GetDamage(Attack.AttackValue);
        bullet.transform.position = m_headPositions[rng];
        // These set the damage and speed of the smaller fireballs from the LittleFireball values
        // read in the constructor.
        bullet.SplitDamage = GetDamage(LittleFireballDamage);
        bullet.SplitSpeed = LittleFireballSpeed;
    }
}
