/*
 * Fires one path-following bullet from an enemy standing in cell 0, 1 or 2 along a nine-point
 * route of board case positions picked by that cell, and flashes rotated arrows over part of the
 * route. Attack1 builds the bullet and its path, starts the matching arrow coroutine on
 * MainGameplay, then hands the path to the bullet and ends in the same frame. CreateArrowTarget
 * places each arrow for all three arrow coroutines and schedules its removal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIFremen : BaseAI {

    public AIAttackDefinition Attack;
    /// <summary>
    /// Added to every arrow position in CreateArrowTarget; Attack1 resets it to zero before any
    /// arrow is placed.
    /// </summary>
    private Vector3 m_offset;

    /// <summary>
    /// Reads the attack from the first AIParams entry and the action sequence from the second, so
    /// the list needs at least two entries.
    /// </summary>
    public AIFremen( EnemyView enemy ) : base( enemy ) {
        List<FieldData> data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }

    protected override IEnumerator Attack1() {
        m_offset = new Vector3( 0, 0, 0 );
        var bullet = ResourcesManager.Instance.Instantiate<BulletFollowPath>( ResourcesCollection.Fight, Attack.BulletResource );
        bullet.Speed = Attack.BulletSpeed;
        bullet.Damage = GetDamage( Attack.AttackValue );
        bullet.transform.position = m_enemy.transform.position;
        AddGameplayGameObject( bullet.gameObject );

        // Entries that no branch sets stay at the zero vector; when CurrentCell is not 0, 1 or 2,
        // the whole path stays zero and no arrows are shown.
        var path = new Vector3[9];

        if (m_enemy.CurrentCell == 0) {
            path[0] = m_enemy.transform.position;
            path[1] = MainGameplay.Instance.Board.Cases[2].transform.position;
            path[2] = MainGameplay.Instance.Board.Cases[5].transform.position;
            path[3] = MainGameplay.Instance.Board.Cases[4].transform.position;
            path[4] = MainGameplay.Instance.Board.Cases[7].transform.position;
            path[5] = MainGameplay.Instance.Board.Cases[6].transform.position;
            path[6] = MainGameplay.Instance.Board.Cases[3].transform.position;
            path[7] = MainGameplay.Instance.Board.Cases[0].transform.position;
            // This route runs through cases 2, 5, 4, 7, 6, 3 and 0, and its last point lies one
            // unit along negative x from case 0, so the bullet travels on past it.
            path[8] = path[7] + new Vector3( -1, 0, 0 );
            MainGameplay.Instance.StartCoroutine( Path0Target( path ) );

        }
        else if (m_enemy.CurrentCell == 1) {
            bool left = false;
            // With int arguments Random.Range excludes the maximum, so rd is 0 to 99 and each
            // route is taken for 50 of those values.
            int rd = Random.Range( 0, 100 );
            path[0] = m_enemy.transform.position;
            path[1] = MainGameplay.Instance.Board.Cases[5].transform.position;
            path[2] = MainGameplay.Instance.Board.Cases[4].transform.position;
            if (rd < 50) {
                path[3] = MainGameplay.Instance.Board.Cases[7].transform.position;
                path[4] = MainGameplay.Instance.Board.Cases[6].transform.position;
                path[5] = MainGameplay.Instance.Board.Cases[3].transform.position;
                path[6] = MainGameplay.Instance.Board.Cases[0].transform.position;
                path[7] = path[6] + new Vector3( -1, 0, 0 );
                path[8] = path[7] + new Vector3( -1, 0, 0 );
            }
            else {
                // This branch runs through cases 5, 4, 1, 0, 3 and 6, then takes two unit steps
                // along positive x; the other runs 5, 4, 7, 6, 3, 0 and then steps along negative
                // x. left records which route was picked so the arrows can be rotated to match.
                path[3] = MainGameplay.Instance.Board.Cases[1].transform.position;
                path[4] = MainGameplay.Instance.Board.Cases[0].transform.position;
                path[5] = MainGameplay.Instance.Board.Cases[3].transform.position;
                path[6] = MainGameplay.Instance.Board.Cases[6].transform.position;
                path[7] = path[6] + new Vector3( 1, 0, 0 );
                path[8] = path[7] + new Vector3( 1, 0, 0 );
                left = true;
            }


            MainGameplay.Instance.StartCoroutine( Path1Target( path, left ) );
        }
        else if (m_enemy.CurrentCell == 2) {
            path[0] = m_enemy.transform.position;
            path[1] = MainGameplay.Instance.Board.Cases[8].transform.position;
            path[2] = MainGameplay.Instance.Board.Cases[5].transform.position;
            path[3] = MainGameplay.Instance.Board.Cases[4].transform.position;
            path[4] = MainGameplay.Instance.Board.Cases[1].transform.position;
            path[5] = MainGameplay.Instance.Board.Cases[0].transform.position;
            path[6] = MainGameplay.Instance.Board.Cases[3].transform.position;
            path[7] = MainGameplay.Instance.Board.Cases[6].transform.position;
            path[8] = path[7] + new Vector3( 1, 0, 0 );
            MainGameplay.Instance.StartCoroutine( Path2Target( path ) );
        }
        bullet.Path = path;

        yield break;
    }

    /// <summary>
    /// Marks path points 1 to 5 in turn, 0.1 seconds apart, rotating the arrows about z by 180, 90,
    /// 180, 90 and 0 degrees; points 6 to 8 get no arrow.
    /// </summary>
    private IEnumerator Path0Target(Vector3[] path) {
        CreateArrowTarget( path[1] ).localRotation = Quaternion.Euler( 0, 0, 180 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[2] ).localRotation = Quaternion.Euler( 0, 0, 90 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[3] ).localRotation = Quaternion.Euler( 0, 0, 180 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[4] ).localRotation = Quaternion.Euler( 0, 0, 90 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[5] ).localRotation = Quaternion.Euler( 0, 0, 0 );
    }

    /// <summary>
    /// Marks only path points 2 to 4; left flips the first and last arrows between 0 and 180
    /// degrees, while the middle arrow stays at 90.
    /// </summary>
    private IEnumerator Path1Target( Vector3[] path, bool left ) {
        CreateArrowTarget( path[2] ).localRotation = left ? Quaternion.Euler( 0, 0, 0 ) : Quaternion.Euler( 0, 0, 180 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[3] ).localRotation = Quaternion.Euler( 0, 0, 90 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[4] ).localRotation = left ? Quaternion.Euler( 0, 0, 180 ) : Quaternion.Euler( 0, 0, 0 );
    }

    private IEnumerator Path2Target( Vector3[] path ) {
        CreateArrowTarget( path[1] ).localRotation = Quaternion.Euler( 0, 0, 0 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[2] ).localRotation = Quaternion.Euler( 0, 0, 90 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[3] ).localRotation = Quaternion.Euler( 0, 0, 0 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[4] ).localRotation = Quaternion.Euler( 0, 0, 90 );
        yield return new WaitForSeconds( 0.1f );
        CreateArrowTarget( path[5] ).localRotation = Quaternion.Euler( 0, 0, 180 );
    }

    /// <summary>
    /// Each arrow is destroyed two seconds after it is made, so a five-arrow sequence spread over
    /// 0.4 seconds is gone 2.4 seconds after it starts.
    /// </summary>
    private Transform CreateArrowTarget(Vector3 pos) {
        var target = CreateTarget( ResourcesFight.TargetArrow ).transform;
        target.position = pos + m_offset;
        Object.Destroy( target.gameObject, 2 );
        return target;
    }
}
