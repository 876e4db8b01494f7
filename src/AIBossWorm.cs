/*
 * A nine-case board boss whose attacks are run by the base sequence runner, started from Start
 * with a life threshold of 50. The inhale attack repeatedly collects what sits on each case,
 * shifts it one case along Y, and swallows heroes or items that would leave the board; swallowed
 * heroes are spat back onto free cases with damage afterwards. Rocks spawned below the board rise
 * one case per inhale step until they land on their case. A phase flag, set either by the
 * phase-change attack or by life dropping during an inhale, changes bomb targeting, skips the
 * sandstorm and switches the idle/attack animation suffix. Shared lists carry entities and pending
 * rocks between attacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

// Base attack: All cases of the board are moveable items and all heroes disappear and comes back after
public class AIBossWorm : BaseAI
{
    /// <summary>
    /// Snapshot of one case's content for a single inhale step: the case it should move to (null
    /// when the next position is off the board) plus the hero group or item found there.
    /// </summary>
    class MoveableEntity
    {
        internal BoardCase NextCase;
        internal BaseBoardItem Item;
        internal MoveableBoardItem Moveable;
        internal HeroGroupView Group;

        /// <summary>
        /// Moveable stays null for items without a MoveableBoardItem component; MoveCaseEntity
        /// treats those as items to be sucked in and destroyed instead of shifted.
        /// </summary>
        public MoveableEntity(BoardCase boardCase, BaseBoardItem item, HeroGroupView group)
        {
            NextCase = boardCase;
            Group = group;
            Item = item;
            if (Item != null)
            {
                Moveable = item.GetComponent<MoveableBoardItem>();
            }
        }
    }

    /// <summary>
    /// A rock spawned below the board, Offset cases away from its target case; it climbs one case
    /// per inhale step and is placed on BoardCase when Offset reaches zero.
    /// </summary>
    class OutOfBoardRock
    {
        internal int Offset;
        internal RockBoardItem Rock;
        internal BoardCase BoardCase;

        public OutOfBoardRock(RockBoardItem rock, int offset)
        {
            Rock = rock;
            Offset = offset;
        }

        /// <summary>
        /// Moves the rock up by one case height from its current position and counts one case off
        /// the remaining distance, so Offset calls bring it level with its target.
        /// </summary>
        internal void MoveUp(float time)
        {
            LeanTween.moveY(Rock.gameObject, Rock.transform.position.y + m_caseSize, time);
            Offset--;
        }
    }

    /// <summary>
    /// Number of shift steps one inhale may run; also the upper bound for the offsets of rocks
    /// spawned below the board in Attack1.
    /// </summary>
    public int InhaleSteps;
    public float InhalePerSec;
    public AttackType SandStormDamage;
    public AttackType LaserDamage;
    public AttackType BombDamage;
    public AIAttackDefinition Attack;

    /// <summary>
    /// Static so the nested OutOfBoardRock can read it; it is shared by every instance and each
    /// BeforeStart overwrites it with the measured case height.
    /// </summary>
    private static float m_caseSize = 0.25f;
    private BoardCase m_boardCase;
    private Vector3 m_idlePosition;
    /// <summary>
    /// Set by AttackSpecial3, or by AttackSpecial1 when life falls under the threshold; it skips
    /// the sandstorm, keeps bombs off the centre case and shakes the camera instead of playing the
    /// bomb attack animation.
    /// </summary>
    private bool phaseTwo;
    private LaserBeam m_laser;
    private BoxCollider2D m_laserCollider;
    /// <summary>
    /// Cleared at the start of each inhale step and refilled; the last content stays after the
    /// inhale and is read by Attack3 and AttackSpecial3 to destroy rocks.
    /// </summary>
    private List<MoveableEntity> m_entitiesToMove = new List<MoveableEntity>();
    private List<HeroGroupView> m_swallowedGroups = new List<HeroGroupView>();
    /// <summary>
    /// Visiting order of the nine cases during an inhale; since all entities are collected before
    /// any moves, each one shifts exactly one case per step regardless of this order.
    /// </summary>
    private List<BoardCase> m_orderedCases = new List<BoardCase>();
    private List<OutOfBoardRock> m_outRocks = new List<OutOfBoardRock>();
    /// <summary>
    /// Appended to animation state names, so "Idle" + suffix gives "IdlePhase1" before the phase
    /// change and "IdlePhase2" after it.
    /// </summary>
    private string m_phaseSuffix = "Phase1";

    /// <summary>
    /// Each parameter slot feeds more than one value: slot 0 gives both the attack definition and
    /// InhaleSteps, slot 1 both the action list and InhalePerSec, and slots 2 to 4 the three damage
    /// types, so AIParams needs at least five entries.
    /// </summary>
    public AIBossWorm(EnemyView enemy) : base(enemy)
    {
        List<FieldData> parameters = enemy.Informations.AIParams;
        Attack = parameters[0].AttackDefinition;
        ListActions = parameters[1].ListSequenceActions;

        InhaleSteps = parameters[0].IntValue;
        InhalePerSec = parameters[1].FloatValue;
        SandStormDamage = parameters[2].AttackTypeValue;
        LaserDamage = parameters[3].AttackTypeValue;
        BombDamage = parameters[4].AttackTypeValue;
    }

    public override void BeforeStart()
    {
        // Case height in world units, measured as the Y distance between cases 1 and 0; rocks
        // below the board are spaced and raised by this amount.
        m_caseSize = MainGameplay.Instance.Board.Cases[1].transform.position.y -
                     MainGameplay.Instance.Board.Cases[0].transform.position.y;

        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[2]);
        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[5]);
        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[8]);

        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[1]);
        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[4]);
        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[7]);

        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[0]);
        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[3]);
        m_orderedCases.Add(MainGameplay.Instance.Board.Cases[6]);

        m_idlePosition = m_enemy.transform.position;

        // The laser is created once, parented to the sprite's LaserBeamPosition child so it
        // follows the worm, and its collider stays off until Attack2 fires it.
        m_laser = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.BossWormLaser);
        m_laser.GetComponent<MagicBarrier>().Damage = GetDamage(LaserDamage);
        m_laser.transform.parent = m_enemy.SpriteRenderer.transform.Find("LaserBeamPosition").transform;
        m_laser.transform.localPosition = Vector3.zero;
        m_laserCollider = m_laser.GetComponent<BoxCollider2D>();
        m_laserCollider.enabled = false;

        // Keeps the enemy alive when its life runs out so DeathRoutine can play the custom death
        // sequence before SetKeepAlive(false) lets it go.
        m_specialDeath = true;
        m_enemy.SetKeepAlive(true);
    }

    protected override IEnumerator Start()
    {
        yield return PhaseAIBehavior(ListActions, 50, true);
    }

    /// <summary>
    /// Each step shifts the whole board by one case, waits InhalePerSec, and stops early when no
    /// hero is left on the board or life drops under the threshold; with InhaleSteps 4 and
    /// InhalePerSec 0.5, the inhale lasts at most about 2 seconds before the spit.
    /// </summary>
    protected override IEnumerator AttackSpecial1()
    {
        m_swallowedGroups.Clear();

        m_enemy.SetState("Inhale");

        int step = 0;

        while (step < InhaleSteps)
        {
            // Getting cases at offset 1
            m_entitiesToMove.Clear();
            // Collection is finished before any move, so a hero moved into a case this step is not
            // picked up again from that case in the same step.
            foreach (var boardCase in m_orderedCases)
            {
                GetMoveableEntities(boardCase);
            }

            // Is there any remaining heroes?
            int groupCount = 0;
            foreach (var entity in m_entitiesToMove)
            {
                if (entity.Group != null)
                {
                    groupCount++;
                }
            }
            // Stops once every hero has been swallowed, since shifting items alone would only
            // empty the board.
            if (groupCount == 0)
            {
                break;
            }

            // Moving all cases
            foreach (var entity in m_entitiesToMove)
            {
                MoveCaseEntity(entity);
            }

            // Rocks that land here are added to m_entitiesToMove after this step's moves, so they
            // start shifting on the next step.
            MoveOutOfBoardRocks();

            step++;
            yield return new WaitForSeconds(InhalePerSec);

            // Second phase -> stop the attack
            if (m_enemy.Life < m_lifeThreshold)
            {
                // Leaves the loop right after the wait, so the swallowed heroes are still spat out
                // below before the phase flag takes effect in later attacks.
                phaseTwo = true;
                break;
            }
        }

        // Reposition heroes
        foreach (var groupView in m_swallowedGroups)
        {
            // Each spit runs as its own coroutine so all swallowed groups fly out together; the
            // 0.2 second wait below matches their flight time.
            MainGameplay.Instance.StartCoroutine(SpitHero(groupView, 0.2f));
        }
        yield return new WaitForSeconds(0.2f);

        // Goes back to the phase one idle name directly rather than through m_phaseSuffix.
        m_enemy.PlayAction("InhaleToIdle", false);
        m_enemy.SetState("IdlePhase1");
    }

    private void GetMoveableEntities(BoardCase boardCase)
    {
        // The target is one step up in Y; GetCaseAt returns null past the board edge, which marks
        // the content to be swallowed.
        var nextCase = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y + 1);
        var playerGroup = boardCase.CurrentGroup;
        var currentItem = boardCase.CurrentItemOnTile;
        if (playerGroup != null || currentItem != null)
        {
            m_entitiesToMove.Add(new MoveableEntity(nextCase, currentItem, playerGroup));
        }
    }

    /// <summary>
    /// Heroes and items that have a next case are moved onto it; content with no next case goes to
    /// the worm, and items without a MoveableBoardItem are always sucked in over 0.6 seconds, even
    /// if a next case exists.
    /// </summary>
    private void MoveCaseEntity(MoveableEntity entity)
    {
        // Heroes : moving out of board will make the hero fly back
        if (entity.Group != null)
        {
            if (entity.NextCase != null)
            {
                entity.Group.SetCase(entity.NextCase);
            }
            else
            {
                // The group flies to the worm in 0.25 seconds and is hidden and stunned when it
                // arrives, so it stays out of play until SpitHero shows it again.
                entity.Group.MoveFly(m_enemy.transform.position, 0.25f);
                MainGameplay.Instance.StartCoroutine(HideHeroGroup(entity.Group, 0.25f));
                // Recorded so the end of AttackSpecial1 can spit this group back onto the board.
                m_swallowedGroups.Add(entity.Group);
                AchievementsManager.Instance.FailAchievement(AchievementType.NeverBeEatenWorm);
            }

            return;
        }

        // Items
        if (entity.Item != null)
        {
            // Moving a moveable item
            if (entity.Moveable != null)
            {
                if (entity.NextCase != null)
                {
                    entity.Moveable.SetCase(entity.NextCase);
                }
                else
                {
                    LeanTween.move(entity.Moveable.gameObject, m_enemy.transform.position, 0.2f);
                    UnityEngine.Object.Destroy(entity.Moveable.gameObject, 0.2f);
                }
            }
            // Destroying an item
            else
            {
                LeanTween.move(entity.Item.gameObject, m_enemy.transform.position, 0.6f);
                UnityEngine.Object.Destroy(entity.Item.gameObject, 0.6f);
            }
        }
    }

    private void MoveOutOfBoardRocks()
    {
        // Iterates backwards so RemoveAt does not shift the next element under the index.
        for (int i = m_outRocks.Count - 1; i >= 0; i--)
        {
            m_outRocks[i].MoveUp(0.1f);

            // A rock spawned with offset 2 reaches 0 after two inhale steps and is then set onto
            // its case as a board item.
            if (m_outRocks[i].Offset <= 0)
            {
                m_outRocks[i].Rock.Initialize(m_outRocks[i].BoardCase);
                m_outRocks[i].Rock.SetIdle();
                // Queued with a null group so it is shifted like any other item on the next step
                // and is counted among rocks by Attack3 and AttackSpecial3.
                m_entitiesToMove.Add(new MoveableEntity(m_outRocks[i].BoardCase, m_outRocks[i].Rock, null));
                m_outRocks.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Sends the group to a free case, makes it visible and unstunned at once, waits for the flight
    /// to finish, then deals area damage where it lands.
    /// </summary>
    private IEnumerator SpitHero(HeroGroupView heroGroup, float time)
    {
        // Move group to a free case
        var boardCase = MainGameplay.Instance.Board.GetFreeCase();
        heroGroup.MoveFly(boardCase, time);

        yield return ShowHeroGroup(heroGroup);
        
        // Wait for animation finished
        while (heroGroup.IsMoving())
        {
            yield return new WaitForEndOfFrame();
        }

        // Damage is applied only after IsMoving turns false, so it hits around the landing case
        // rather than on the way.
        heroGroup.AreaDamage(GetDamage(Attack.AttackValue), false, true);
    }

    /// <summary>
    /// Counterpart of HideHeroGroup; the delay argument defaults to zero, so SpitHero shows the
    /// group immediately.
    /// </summary>
    private IEnumerator ShowHeroGroup(HeroGroupView heroGroup, float time = 0f)
    {
        yield return new WaitForSeconds(time);
        heroGroup.StopStun();
        heroGroup.ShowRenderer();
        heroGroup.ShowBars();
    }

    private IEnumerator HideHeroGroup(HeroGroupView heroGroup, float time = 0f)
    {
        yield return new WaitForSeconds(time);
        heroGroup.StartStun();
        heroGroup.HideRenderer();
        heroGroup.HideBars();
    }

    protected override IEnumerator Attack3()
    {
        // The sandstorm only exists in phase one; in phase two this attack ends without doing
        // anything.
        if (phaseTwo) yield break;

        var sandStorm = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.Sandstorm);
        LeanTween.alpha(sandStorm, 1f, 0.8f);

        m_enemy.SetState("StormCycle");

        // Spawn bullets
        for (int i = 0; i < 50; i++)
        {
            // Small random tilt; a value of 0.05 bends the downward direction slightly sideways
            // and rotates the sprite by 0.05 * 180 = 9 degrees.
            var angle = Random.Range(-0.05f, 0.05f);

            var bullet = ResourcesManager.Instance.Instantiate<Bullet>(ResourcesCollection.Fight, ResourcesFight.BulletSandStorm);
            bullet.Damage = GetDamage(SandStormDamage);
            bullet.Direction = new Vector3(angle, -1f, 0f);
            bullet.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle * 180f));
            // Bullets spawn in a box around the worm, up to 0.5 to either side and from 0.1 below
            // to 0.5 above it.
            bullet.transform.position = m_enemy.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.1f, 0.5f), 0f);
            LeanTween.alpha(bullet.gameObject, 0f, 0f);
            LeanTween.alpha(bullet.gameObject, 1f, 0.2f);
            BaseGameEvent.ShakeCameraLittle(0.2f);
            // Fifty bullets at 0.05 to 0.075 seconds apart take about 2.5 to 3.75 seconds,
            // followed by a fixed 2 second wait before the storm fades.
            yield return new WaitForSeconds(Random.Range(0.05f, 0.075f));
        }

        yield return new WaitForSeconds(2f);

        LeanTween.alpha(sandStorm, 0f, 1f);
        UnityEngine.Object.Destroy(sandStorm, 1f);
        m_enemy.SetState("Idle" + m_phaseSuffix);

        // Destroys the moveable entities left from the most recent inhale step, which are expected
        // to be rocks.
        foreach (var entity in m_entitiesToMove)
        {
            if (entity.Moveable != null)
            {
                (entity.Moveable as RockBoardItem).DestroyRock();
            }
        }
    }

    /// <summary>
    /// Places up to three rocks on free cases, skipping any pass where no free case is found, then
    /// adds rocks below the board that rise during the next inhales.
    /// </summary>
    protected override IEnumerator Attack1()
    {
        // First rocks
        for (int i = 0; i < 3; i++)
        {
            var boardCase = MainGameplay.Instance.Board.GetFreeCase();
            if (boardCase != null)
            {
                var rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, Attack.BulletResource);
                rock.Initialize(boardCase);
                CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation);
                MainGameplay.Instance.StartCoroutine(RockSpawn(rock));
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Rocks out of the board
        for (int i = m_outRocks.Count + 1; i < InhaleSteps; i++)
        {
            // Random.Range with integer bounds excludes the maximum, so the index is 0, 1 or 2.
            var boardCase = MainGameplay.Instance.Board.GetCaseAroundFromIndex(Random.Range(0, 3));
            var rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, Attack.BulletResource);
            // With InhaleSteps 5 and no pending rocks, i runs 1 to 4, giving four rocks that land
            // after one, two, three and four steps; pending rocks raise the start index and shrink
            // the batch.
            var outRock = new OutOfBoardRock(rock, i);
            outRock.BoardCase = boardCase;
            // Placed i case heights below its target case, matching its Offset so MoveUp lands it
            // exactly.
            rock.transform.position = boardCase.transform.position + new Vector3(0f, -m_caseSize * i, 0f);

            MainGameplay.Instance.StartCoroutine(RockSpawn(rock));
            m_outRocks.Add(outRock);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The rock stays hidden for half a second, leaving time for the target marker created in
    /// Attack1.
    /// </summary>
    private IEnumerator RockSpawn(RockBoardItem rock)
    {
        yield return new WaitForSeconds(0.5f);
        rock.Show();
    }

    protected override IEnumerator AttackCase(int index)
    {
        // In phase two the centre case is never bombed; index 4 is replaced by one of the six
        // cases in the left and right columns of the index list.
        if (phaseTwo && index == 4)
        {
            var availableIndex = new[] { 0, 1, 3, 5, 6, 8 };
            index = availableIndex[Random.Range(0, availableIndex.Length)];
        }
        m_boardCase = MainGameplay.Instance.Board.Cases[index];

        // The bomb sequence runs on its own coroutine, so this attack returns at once and the
        // action sequence continues while bombs fall.
        MainGameplay.Instance.StartCoroutine(BombDrop(m_boardCase));
        yield break;
    }

    private IEnumerator BombDrop(BoardCase boardCase)
    {
        // The enemy can be gone by the time this coroutine starts, in which case nothing is
        // dropped.
        if (m_enemy == null) yield break;

        // The worm's position is captured before the waits, so the first bomb starts from where
        // the worm was when the drop began.
        var position = m_enemy.transform.position;
        var left = MainGameplay.Instance.Board.GetCaseAt(boardCase.X - 1, boardCase.Y);
        var right = MainGameplay.Instance.Board.GetCaseAt(boardCase.X + 1, boardCase.Y);
        var up = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y + 1);
        var down = MainGameplay.Instance.Board.GetCaseAt(boardCase.X, boardCase.Y - 1);

        // Marks the target and each neighbour that exists on the board; edge and corner targets
        // get three or two neighbours instead of four.
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 2f);
        if (left != null) CreateTarget(left.transform.position, ResourcesFight.TargetAnimation, 2f);
        if (right != null) CreateTarget(right.transform.position, ResourcesFight.TargetAnimation, 2f);
        if (up != null) CreateTarget(up.transform.position, ResourcesFight.TargetAnimation, 2f);
        if (down != null) CreateTarget(down.transform.position, ResourcesFight.TargetAnimation, 2f);
        yield return new WaitForSeconds(0.8f);

        // Attack first bomb
        if (phaseTwo == false)
        {
			if (m_enemy != null)
			{
                m_enemy.PlayAction("Attack" + m_phaseSuffix, false);
                
            }
		}
        else
        {
            BaseGameEvent.ShakeCameraBig();
        }
        yield return new WaitForSeconds(1f);

        // The centre bomb flies from the worm, and 0.3 seconds later four smaller throws spread
        // from the centre case to its neighbours, for a cross-shaped hit.
        MainGameplay.Instance.StartCoroutine(LaunchBomb(position, boardCase));

        // Left, right, up, down
        yield return new WaitForSeconds(0.3f);

        if (left != null) MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, left));
        if (right != null) MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, right));
        if (up != null) MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, up));
        if (down != null) MainGameplay.Instance.StartCoroutine(LaunchBomb(boardCase.transform.position, down));
    }

    /// <summary>
    /// Flies the bomb to its case in 0.3 seconds while its visual hops up and back down, then
    /// explodes it on arrival.
    /// </summary>
    private IEnumerator LaunchBomb(Vector3 position, BoardCase boardCase)
    {
        var bomb = ResourcesManager.Instance.Instantiate<MoveableBombPoison>(ResourcesCollection.Fight, ResourcesFight.MoveableBombPoison);

        bomb.transform.position = position;
        bomb.BoardCase = boardCase;
        bomb.Damage = GetDamage(BombDamage);

        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.3f).setEaseInOutCubic();
        // One ping-pong loop raises the visual to 0.4 and back in twice 0.15 seconds, matching the
        // 0.3 second flight.
        LeanTween.moveLocalY(bomb.Visual, 0.4f, 0.15f).setLoopPingPong(1);
        yield return new WaitForSeconds(0.3f);
        bomb.Explode();
    }

    /// <summary>
    /// Phase change: empties the board into the worm, switches the environment behind a fade, sets
    /// the phase two state and drops the heroes back onto free cases.
    /// </summary>
    protected override IEnumerator AttackSpecial3()
    {
        m_enemy.SetState("Inhale");

        yield return new WaitForSeconds(0.5f);

        // Clear board
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            // Bars are hidden while the heroes fly in, and shown again after the fade, once the
            // heroes are teleported.
            hero.MoveFly(m_enemy.transform.position, 0.5f);
            hero.HideBars();
        }

        // Destroys rocks still waiting below the board and, below, rocks left from the last
        // inhale; other items on the board are pulled into the worm and destroyed.
        foreach (var rock in m_outRocks)
        {
            rock.Rock.DestroyRock();
        }

        foreach (var entity in m_entitiesToMove)
        {
            if (entity.Moveable != null)
            {
                (entity.Moveable as RockBoardItem).DestroyRock();
            }
        }

        foreach (var boardCase in MainGameplay.Instance.Board.Cases)
        {
            if (boardCase.CurrentItemOnTile != null && !(boardCase.CurrentItemOnTile is RockBoardItem))
            {
                LeanTween.move(boardCase.CurrentItemOnTile.gameObject, m_enemy.transform.position, 0.3f);
                UnityEngine.Object.Destroy(boardCase.CurrentItemOnTile.gameObject, 0.3f);
            }
        }
        yield return new WaitForSeconds(0.7f);

        // Fade to black
        MainGameplayUI.Instance.FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.5f);

        // Setup phase 2
        m_outRocks.Clear();
        // The pending list is only cleared once the screen is black, and the new environment is
        // set while it is hidden.
        MainGameplay.Instance.GameHistory.HideThenSetEnvironment(ResourcesWorld.EnvironmentWorld3Worm);
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.ShowBars();
            // Heroes wait 1.5 units above the centre case, off the board, until the fade back,
            // then fly onto free cases.
            hero.Teleport(MainGameplay.Instance.Board.Cases[4].transform.position + new Vector3(0f, 1.5f, 0f));
        }

        phaseTwo = true;
        m_phaseSuffix = "Phase2";
        m_enemy.SetState("Idle" + m_phaseSuffix);
        m_enemy.HideShadow(0f);
        // Restores the position recorded in BeforeStart, undoing any move done during phase one.
        m_enemy.transform.position = m_idlePosition;

        yield return new WaitForSeconds(1f);

        // Fade to game
        MainGameplayUI.Instance.FadeToGame(0.5f);
        yield return new WaitForSeconds(0.4f);

        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.MoveFly(MainGameplay.Instance.Board.GetFreeCase(), 0.5f);
        }

        yield return new WaitForSeconds(0.5f);

        BaseGameEvent.ShakeCameraLittle();
    }

    /// <summary>
    /// Fires the laser after the attack animation, keeps redrawing a one unit downward beam each
    /// frame while it shoots, and relies on StopLaser, two seconds later, to switch it off.
    /// </summary>
    protected override IEnumerator Attack2()
    {
        m_enemy.SetState("LaserCycle");
        m_enemy.PlayAction("AttackLaser", false);
        yield return new WaitForSeconds(m_enemy.GetActionDuration("AttackLaser"));

        m_laser.StartLaser();
        // Runs separately so the loop below can keep drawing until StopLaser ends the shot.
        MainGameplay.Instance.StartCoroutine(StopLaser(2f));
        m_laserCollider.enabled = true;
        BaseGameEvent.ShakeCameraBig(0.2f);

        while (m_laser.IsShooting())
        {
            m_laser.DrawLaser(m_laser.transform.position, m_laser.transform.position + new Vector3(0f, -1f, 0f));
            yield return new WaitForEndOfFrame();
        }

        m_enemy.SetState("Idle" + m_phaseSuffix);
    }

    /// <summary>
    /// Disables the collider first, so the beam stops dealing damage together with the visual stop.
    /// </summary>
    protected IEnumerator StopLaser(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_laserCollider.enabled = false;
        m_laser.StopLaser();
        m_enemy.SetState("Idle" + m_phaseSuffix);
    }

    /// <summary>
    /// Custom death played while the enemy is kept alive: heroes are made invincible, the board is
    /// cleared under a black fade, and the worm is released with SetKeepAlive(false) only after the
    /// heroes have flown up to it.
    /// </summary>
    internal override IEnumerator DeathRoutine()
    {
        MainGameplay.Instance.GlobalInvincibility = true;
        m_enemy.PlayAction("DeathIn", false);
        yield return new WaitForSeconds(0.3f);

        var vomit = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.WormVomit);
        LeanTween.moveLocalY(vomit, 5f, 1.5f).setEaseInSine();
        BaseGameEvent.ShakeCameraBig(0f);
        yield return new WaitForSeconds(1f);
        MainGameplayUI.Instance.FadeToBlack(0.2f);
        yield return new WaitForSeconds(0.2f);
        UnityEngine.Object.Destroy(vomit);
        ClearBoard();
        MainGameplay.Instance.GameHistory.SetHidedEnvironment();
        m_enemy.SetState("StormCycle");
        // The worm is moved to the centre case, and every hero is teleported onto it before the
        // screen fades back in.
        m_enemy.transform.position = MainGameplay.Instance.Board.Cases[4].transform.position;
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.Teleport(m_enemy.transform.position);
        }
        MainGameplayUI.Instance.FadeToGame(0.1f);
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.HideBars();
        }
        yield return new WaitForSeconds(1f);

        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.MoveFly(m_enemy.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), 1.3f, 0f), 0.5f);
        }
        yield return new WaitForSeconds(1.1f);
        m_enemy.SetKeepAlive(false);
        yield return new WaitForSeconds(0.4f);

        // Corner indexes for the heroes; each group takes the next one in order, so this handles
        // up to four groups.
        int[] casesIndexes = { 0, 2, 6, 8 };
        int index = 0;
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.MoveFly(GameplayTools.GetCaseByIndex(casesIndexes[index]), 0.5f);
            index++;
        }
        yield return new WaitForSeconds(1.4f);
        // Slows the game to one fifth for one real second; WaitForSecondsRealtime ignores
        // timeScale, so the pause lasts one second regardless of the slowdown.
        Time.timeScale = 0.2f;
        yield return new WaitForSecondsRealtime(1f);
        Time.timeScale = 1f;
        foreach (var hero in MainGameplay.Instance.PlayerGroups)
        {
            hero.ShowBars();
        }
    }

    /// <summary>
    /// Destroys the item on every case at once, without animation.
    /// </summary>
    public void ClearBoard()
    {
        foreach (var boardCase in MainGameplay.Instance.Board.Cases)
        {
            if (boardCase.CurrentItemOnTile != null)
            {
                UnityEngine.Object.Destroy(boardCase.CurrentItemOnTile.gameObject);
            }
        }
    }
}
