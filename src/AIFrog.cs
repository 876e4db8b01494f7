using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frog that gathers four bubbles (two volleys of two) beside itself, then fires them one by one at
/// a random hero in the front.
/// </summary>
public class AIFrog : BaseAI {

    public AIAttackDefinition Attack;

    public AIFrog( EnemyView enemy ) : base( enemy ) {
        List<FieldData> data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }

    protected override IEnumerator Attack1() {
        var bullets = new List<Bullet>();
        SoundsManager.PlaySound( "event:/SFX/Enemy/sleepingFrog/SFX_LittleFrog_attack_01", null, null );
        // Each pass plays the attack animation and adds two bubbles, giving four bubbles in total.
        for (int j = 0; j < 2; j++) {
            if (m_enemy != null) {
                m_enemy.PlayAction( "Attack", false );
            }
            yield return new WaitForSeconds( 0.72f );
            for (int i = 0; i < 2; i++) {
                if (m_enemy == null) {
                    continue; // Si l'enemi est mort entre 2 attaques, on arrete de lancer des bullets
                }
                //on instancie une bulle à cote de la grenouille
                var bulletGo = ResourcesManager.Instance.Instantiate( ResourcesCollection.Fight, ResourcesFight.BubbleBullet );
                float rx = UnityEngine.Random.Range( -0.1f, 0.1f );
                float ry = UnityEngine.Random.Range( -0.1f, 0.2f );
                bulletGo.transform.position = m_enemy.transform.position + new Vector3( rx, ry );
                Bullet bullet = bulletGo.GetComponent<Bullet>();
                // Bubbles stay disabled so they hover in place until they are aimed and released
                // together at the end.
                bullet.enabled = false;
                bullets.Add( bullet );
                bullet.Damage = GetDamage( Attack.AttackValue );
                yield return new WaitForSeconds( 0.01f );
            }
            yield return new WaitForSeconds( 0.2f );
        }
        yield return new WaitForSeconds( 0.5f );
        // Case 4 is the fallback target when no front hero exists.
        Vector3 destination = MainGameplay.Instance.Board.Cases[4].transform.position;
        //On choisit une cible aléatoire parmis le front
        HeroView hero = MainGameplay.Instance.GetRandomPlayerUnitFront();
        if (hero != null) {
            destination = hero.transform.position;
        }
        //On convertit la position de la cible en une case du board
        BoardCase targetCase = MainGameplay.Instance.Board.GetNearestCase( destination );
        if (targetCase == null) {
            targetCase = MainGameplay.Instance.Board.Cases[4];
        }
        //on spawn la cible au dessus de la case correspondante.
        CreateTarget( targetCase.transform.position, ResourcesFight.TargetAnimation, 1f );

        // Like the calls inside the loop, this one checks m_enemy for null.
        if (m_enemy != null) {
            m_enemy.PlayAction( "Attack", false );
        }

        yield return new WaitForSeconds( 1.2f );
        foreach (Bullet bullet in bullets) {
            if (bullet == null) {
                continue;
            }
            // Each direction is computed from the bubble's own position, so bubbles spawned at
            // different offsets converge on the same destination.
            Vector3 direction2 = (destination - bullet.transform.position);
            // A bubble lying exactly on the destination gets a zero vector; it is sent straight
            // down rather than normalised, which would give no movement.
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
