/*
 * Serializable bundle of attack type, bullet resource, damage and bullet speed.
 */
using UnityEngine;

[System.Serializable]
public class AIAttackDefinition
{
    public AttackType AttackValue;
    public ResourcesFight BulletResource;
    public int Damage = 1;
    public float BulletSpeed = 1;
}
