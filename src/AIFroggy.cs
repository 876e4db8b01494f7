/*
 * Runs a tongue attack. The frog finds the nearest occupied row in its column and picks a small,
 * medium or big tongue for that distance. It then swallows a hero group, pulls in an item, or
 * stuns itself on a miss. BeforeStart must run first to look up the tongues, and OnPause and
 * OnResume share m_isStun, m_hasHero and m_currentTongue with AttackSpecial1, so they can halt or
 * reverse a tongue that has caught nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIFroggy : BaseAI {

    public AIAttackDefinition Attack;
    private bool m_isStun;
    private bool m_hasHero;
    /// <summary>
    /// Set during an attack and cleared once the tongue is hidden, so pause and resume only act on
    /// a tongue that is still out.
    /// </summary>
    private SpriteAnimation m_currentTongue;
    private SpriteAnimation m_tongueSmall;
    private SpriteAnimation m_tongueMedium;
    private SpriteAnimation m_tongueBig;

    public AIFroggy( EnemyView enemy ) : base( enemy ) {
        List<FieldData> data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }

    public override void BeforeStart() {
        // The tongues are found by name among the children of the sprite renderer's parent; if a
        // child is missing, Find returns null and these lines throw.
        m_tongueSmall = m_enemy.SpriteRenderer.transform.parent.Find( "TongueSmall" ).GetComponent<SpriteAnimation>();
        m_tongueMedium = m_enemy.SpriteRenderer.transform.parent.Find( "TongueMedium" ).gameObject.GetComponent<SpriteAnimation>();
        m_tongueBig = m_enemy.SpriteRenderer.transform.parent.Find( "TongueBig" ).gameObject.GetComponent<SpriteAnimation>();
    }

    protected override IEnumerator Start() {
        yield return DefaultAIBehavior( ListActions );
    }

    internal override void OnPause() {
        m_isStun = true;
        if (m_currentTongue != null && !m_hasHero) {
            m_currentTongue.IsPlaying = false;
        }
    }

    internal override void OnResume() {
        m_isStun = false;
        if (m_currentTongue != null && !m_hasHero) {
            m_currentTongue.ReverseAnim();
        }
    }

    protected override IEnumerator AttackSpecial1() {
        m_hasHero = false;
        m_isStun = false;
        m_currentTongue = m_tongueBig;

        // Rows map to tongues as follows: 2 gives the small one, 1 the medium one, and 0 or -1
        // (nothing found) the big one.
        int y = GetYClosestObject( m_enemy.CurrentCell );
        if (y == 2) {
            m_currentTongue = m_tongueSmall;
        }
        else if (y == 1) {
            m_currentTongue = m_tongueMedium;
        }

        m_enemy.PlayAction( "Attack", false );
        yield return new WaitForSeconds( 0.08f );
        m_currentTongue.gameObject.SetActive( true );
        m_currentTongue.PlayOnce();

        yield return new WaitForSeconds( 0.55f );
        // OnPause sets m_isStun during the 0.55 second wait; when it has, the grab is skipped and
        // only a 0.5 second wait follows.
        if (!m_isStun) {
            m_currentTongue.IsPlaying = true;
            BoardCase boardCase = null;
            HeroGroupView currentGroup = null;
            BaseBoardItem currentItem = null;
            if (y != -1) {
                boardCase = MainGameplay.Instance.Board.GetCaseAt( m_enemy.CurrentCell, y );
                currentGroup = boardCase.CurrentGroup;
                currentItem = boardCase.CurrentItemOnTile;
                // A shield is used up and spares the group, and a group that can avoid the attack
                // is spared as well; the item on the case is pulled in only when no group remains.
                if (boardCase.HasShield()) {
                    currentGroup = null;
                    boardCase.DestroyShield();
                }
                if (currentGroup != null && currentGroup.CanAvoidAttack) {
                    currentGroup = null;
                }
                if (currentGroup != null) {
                    currentGroup.StartStun();
                    // Travel time is 0.2 × (2.3 − y): 0.06 s from row 2, 0.26 s from row 1 and
                    // 0.46 s from row 0; the wait below uses the same formula and gives 0.66 s
                    // when y is -1.
                    currentGroup.MoveFly( m_enemy.transform.position, 0.2f * (2.3f - y) );
                    m_hasHero = true;
                }
                else if (currentItem != null) {
                    currentItem.Move( m_enemy.transform.position, 0.3f );
                    currentItem.enabled = false;
                }
            }
            yield return new WaitForSeconds( 0.2f * (2.3f - y) );
            if (y != -1) {
                if (currentGroup != null) {
                    currentGroup.HideRenderer();
                    currentGroup.HideBars();
                }
                else if (currentItem != null) {
                    Object.Destroy( currentItem.gameObject );
                }
            }
            // A miss or an item grab on row 2 waits an extra 0.24 seconds before the tongue is
            // hidden.
            if (y == 2 && currentGroup == null) {
                yield return new WaitForSeconds( 0.24f );
            }
            yield return new WaitForSeconds( 0.03f );
            m_currentTongue.gameObject.SetActive( false );
            m_currentTongue = null;
            if (currentGroup != null) {
                m_enemy.PlayAction( "Swallow", false );
                yield return new WaitForSeconds( 0.25f );
                BaseGameEvent.ShakeCameraLittle( 0 );
                yield return new WaitForSeconds( 0.25f );
                // The swallowed group is placed on a free case, or back on its own case when none
                // is left, and damage is applied only after it has finished moving there.
                BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();
                if (freeCase != null) {
                    boardCase = freeCase;
                }
                // boardCase is still the case the group was taken from when no free case is found.
                currentGroup.MoveFly( boardCase, 0.1f );
                currentGroup.ShowRenderer();
                currentGroup.ShowBars();
                currentGroup.StopStun();
                while (currentGroup.IsMoving()) {
                    yield return new WaitForEndOfFrame();
                }
                currentGroup.AreaDamage( GetDamage( Attack.AttackValue ), false, true );
            }
            else {
                yield return new WaitForSeconds( 0.1f );
                // When nothing was swallowed, including when y is -1 or the target was spared, the
                // frog stuns itself for 0.5 seconds.
                m_enemy.Stun( 0.5f, true );
            }
        }
        else {
            yield return new WaitForSeconds( 0.5f );
        }
    }

    /// <summary>
    /// Get current y position of the first obstable in x
    /// </summary>
    /// <param name="caseX"></param>
    /// <returns></returns>
    private int GetYClosestObject(int caseX) {
        // Scans rows from 2 down to 0 and returns the first that holds a hero group or an item
        // without a BlockableBoardItem; items with that component are passed over.
        for (int i = 2; i >= 0; i--) {
            var currentCase = MainGameplay.Instance.Board.GetCaseAt( caseX, i );
            if (currentCase.CurrentGroup != null) { // Presence d'un hero
                return i;
            }
            if (currentCase.CurrentItemOnTile != null) {
                BlockableBoardItem item = currentCase.CurrentItemOnTile.GetComponent<BlockableBoardItem>();
                if (item == null) {
                    return i;
                }
            }
        }
        return -1;
    }
}
