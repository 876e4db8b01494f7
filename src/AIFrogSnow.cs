/*
 * Spawns two volleys of three bubble bullets beside the enemy and keeps them parked with their
 * Bullet component disabled. It then marks the case of the group returned by GetRandomGroupBack
 * and launches each bubble toward that case in turn, 0.2 seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIFrogSnow : BaseAI {

    public AIAttackDefinition Attack;

    /// <summary>
    /// Needs at least two AIParams entries: the attack definition first, the action sequence
    /// second.
    /// </summary>
    public AIFrogSnow( EnemyView enemy ) : base( enemy ) {
        List<FieldData> data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }

    protected override IEnumerator Attack1() {
        var bullets = new List<Bullet>();
        m_enemy.PlayAction( "Attack", false );
        yield return new WaitForSeconds( 0.72f );
        SoundsManager.PlaySound( "event:/SFX/Enemy/sleepingFrog/SFX_LittleFrog_attack_01", null, null );
        for (int j = 0; j < 2; j++) {
            // The first volley reuses the Attack action played before the loop, so only the second
            // volley plays it again and waits 0.72 seconds.
            if (j != 0) {
                m_enemy.PlayAction( "Attack", false );
                yield return new WaitForSeconds( 0.72f );
            }
            for (int i = 0; i < 3; i++) {
                //on instancie une bulle à cote de la grenouille
                var bulletGo = ResourcesManager.Instance.Instantiate( ResourcesCollection.Fight, ResourcesFight.BubbleBullet );
                // These offsets keep each bubble within 0.1 to either side horizontally, and
                // between 0.1 below and 0.2 above the enemy.
                float rx = UnityEngine.Random.Range( -0.1f, 0.1f );
                float ry = UnityEngine.Random.Range( -0.1f, 0.2f );
                bulletGo.transform.position = m_enemy.transform.position + new Vector3( rx, ry );
                Bullet bullet = bulletGo.GetComponent<Bullet>();
                // Disabled so the bubble stays where it spawned until the launch loop sets its
                // Direction and enables it again.
                bullet.enabled = false;
                bullets.Add( bullet );
                bullet.Damage = GetDamage( Attack.AttackValue );
                yield return new WaitForSeconds( 0.01f );
            }
            yield return new WaitForSeconds( 0.2f );
        }
        yield return new WaitForSeconds( 0.5f );
        //on récupère un groupe aléatoire présent à l’arrière
        HeroGroupView group = MainGameplay.Instance.GetRandomGroupBack();
        //On converti la position de ce groupe en une case du board
        BoardCase targetCase = group.GetCase();
        //on spawn la cible au dessus de la case correspondante.
        CreateTarget( targetCase.transform.position, ResourcesFight.TargetAnimation, 1f );
        Vector3 destination = targetCase.transform.position;
        m_enemy.PlayAction( "Attack", false );

        yield return new WaitForSeconds( 0.5f );
        foreach (Bullet bullet in bullets) {
            // A bubble destroyed during the waits compares equal to null under Unity's overloaded
            // equality and is skipped.
            if (bullet == null) {
                continue;
            }
            Vector3 direction2 = (destination - bullet.transform.position);
            // Only a length of exactly zero takes this branch, which sends the bubble straight
            // down instead of normalizing a zero vector.
            if (direction2.magnitude <= 0) {
                direction2 = new Vector3( 0, -1 );
            }
            else {
                direction2.Normalize();
            }
            bullet.Direction = direction2;
            bullet.enabled = true;
            yield return new WaitForSeconds( 0.2f );
        }
    }
}
