/*
 * Drives a boss enemy that turns into an egg instead of dying, sweeps a laser across the board and
 * drops rocks onto board cases. Start runs RebirthBehavior, which picks weighted random sequences
 * and plays each one through PlayActionInternal, passing every action to ExecuteAIAction from the
 * base class. Knockdown depends on LifeMin. While LifeMin is 1, the loop treats Life reaching 1 as
 * a knockdown: it makes the enemy an egg with less life and drops LifeMin to 0. RebirthDelay runs
 * as a separate coroutine on MainGameplay, revives the egg later and restores LifeMin. The rock
 * list is shared by the rock attacks, by the laser that damages rocks and by the egg transition
 * that clears them.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIPhoenix : BaseAI {

    /// <summary>
    /// Seconds the egg waits before reviving, read from the first AI parameter.
    /// </summary>
    public float RebirthTime;
    /// <summary>
    /// Damage dealt to the hero group standing on the case where RockFall lands a rock.
    /// </summary>
    public AttackType RockDamage;
    /// <summary>
    /// Supplies the laser damage (AttackValue), the sweep speed (BulletSpeed) and the rock prefab
    /// (BulletResource).
    /// </summary>
    public AIAttackDefinition Attack;

    /// <summary>
    /// Rocks now on the board. The rock attacks stop adding at two, the laser removes the rocks it
    /// hit, and becoming an egg destroys all of them.
    /// </summary>
    private List<RockBoardItem> m_rocks = new List<RockBoardItem>();
    private LaserBeam m_laserBeam;
    private GameObject m_laserImpact;

    /// <summary>
    /// Pool of RandomPhase1 and RandomPhase1_2 sequences that the loop draws from by weight. The
    /// Start1 sequence goes to m_actionsStartPhase1 and plays once.
    /// </summary>
    private List<AISequenceActions> m_actionsPhase1 = new List<AISequenceActions>();
    private AISequenceActions m_actionsStartPhase1;
    /// <summary>
    /// True from knockdown until RebirthDelay revives the enemy. It blocks the laser and rock fall,
    /// and it stops the knockdown branch from running twice.
    /// </summary>
    private bool m_isEgg = false;

    /// <summary>
    /// Makes KillEnum start only once while the loop waits on a paused, dead enemy.
    /// </summary>
    private bool m_deathAnimPlayed = false;
    /// <summary>
    /// Number of knockdowns so far, used to shrink the life given back at each one.
    /// </summary>
    private int m_numberDeath = 0;

    private RaycastHit2D m_rayCast;
    private LayerMask m_heroMask;
    /// <summary>
    /// Heroes the laser hit recently, each with a per-frame countdown, so one hero is not damaged
    /// on every frame of the sweep.
    /// </summary>
    private List<HeroHitTick> m_heroHits = new List<HeroHitTick>();

   

    /// <summary>
    /// Parameter 0 gives the laser attack and the rebirth delay, and parameter 1 gives the
    /// sequences and the rock damage, so AIParams needs at least two entries.
    /// </summary>
    public AIPhoenix(EnemyView enemy) : base(enemy) {
        List<FieldData> aiParams = enemy.Informations.AIParams;
        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;
        RebirthTime = aiParams[0].FloatValue;
        RockDamage = aiParams[1].AttackTypeValue;
    }

    /// <summary>
    /// Creates the hidden laser beam under the sprite's LaserBeamPosition child and the hidden
    /// impact effect. Setting LifeMin to 1 arms the first knockdown.
    /// </summary>
    public override void BeforeStart() {
        m_laserBeam = ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.LaserPhoenix);
        m_laserBeam.transform.parent = m_enemy.SpriteRenderer.transform.Find("LaserBeamPosition").transform;
        m_laserBeam.transform.localPosition = Vector3.zero;
        m_laserBeam.gameObject.SetActive(false);

        m_laserImpact = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.LaserImpactPhoenix);
        m_laserImpact.gameObject.SetActive(false);

        m_enemy.LifeMin = 1;
        m_numberDeath = 0;

        m_heroMask = MainGameplay.Instance.Datas.heroLayerMask;
    }

    protected override IEnumerator Start() {
        yield return RebirthBehavior(ListActions);
    }

    /// <summary>
    /// Death effect: the sprite tints white and hops, then shrinks, fades and drifts up and right
    /// over 0.5 s. The null checks end it if the sprite is gone before or after the first wait.
    /// </summary>
    IEnumerator KillEnum(SpriteRenderer enemyVisual) {
        if (enemyVisual == null) {
            yield break;
        }

        LeanTween.color(enemyVisual.gameObject, Color.white, 0.3f);
        LeanTween.moveY(enemyVisual.gameObject, enemyVisual.transform.position.y + 0.055f, 0.1f);
        LeanTween.moveY(enemyVisual.gameObject, enemyVisual.transform.position.y, 0.1f).setDelay(0.1f);

        yield return new WaitForSeconds(0.4f);

        if (enemyVisual == null) {
            yield break;
        }

        LeanTween.scale(enemyVisual.gameObject, Vector3.zero, 0.5f).setEaseInBounce();
        LeanTween.color(enemyVisual.gameObject, new Color(1, 1, 1, 0), 0.5f);
        LeanTween.moveY(enemyVisual.gameObject, enemyVisual.transform.position.y + 0.6f, 0.5f).setEaseInOutCubic();
        LeanTween.moveX(enemyVisual.gameObject, enemyVisual.transform.position.x + 0.15f, 0.5f).setEaseInOutQuad();

        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator RebirthBehavior(List<AISequenceActions> listActions) {
        foreach (AISequenceActions action in listActions) {
            if (action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1 || action.SequenceType == AISequenceActions.AISequenceType.RandomPhase1_2) {
                m_actionsPhase1.Add(action);
            } else if (action.SequenceType == AISequenceActions.AISequenceType.Start1) {
                m_actionsStartPhase1 = action;
            }
        }

        if (m_actionsStartPhase1 != null) {
            yield return PlayActionInternal(m_actionsStartPhase1);
        }

        // Computed once, so weights changed later in the fight are not reflected in the draw.
        float totalWeight = GetTotalWeightInternal(m_actionsPhase1);
        // Foreach sequence do it
        while (m_enemy.IsAlive) {
            // Checked only between sequences. With LifeMax 1000, the first egg gets 1000 / 2 = 500
            // life and the second gets 1000 / 4 = 250. LifeMin drops to 0 so the egg itself can be
            // killed.
            if (m_enemy.Life == m_enemy.LifeMin && !m_isEgg) {
                m_isEgg = true;
                m_numberDeath++;
                m_enemy.Life = m_enemy.LifeMax / (2 * m_numberDeath);
                m_enemy.ForceLifeUpdate();
                m_enemy.LifeMin = 0;
                m_enemy.SetState("Egg");
                m_enemy.PlayAction("ToEgg", false);
                m_enemy.RequestPause = true;
                // Started on MainGameplay so the revive timer keeps counting while this loop sits
                // in the pause wait below.
                MainGameplay.Instance.StartCoroutine(RebirthDelay());

                CleanRocks();
            }

            if (m_enemy.RequestPause) {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
            }

            while (m_enemy.IsPaused()) {
                // A dead egg stays paused because RebirthDelay skips the unpause, so the death
                // effect is started from this wait.
                if (!m_deathAnimPlayed && m_enemy.Life == 0) {
                    m_deathAnimPlayed = true;
                    MainGameplay.Instance.StartCoroutine(KillEnum(m_enemy.SpriteRenderer));
                }

                yield return new WaitForEndOfFrame();
            }

            m_target = GetTarget();

            AISequenceActions sequence = GetWeightedRandomSequenceInternal(m_actionsPhase1, totalWeight);
            yield return PlayActionInternal(sequence);

            yield return new WaitForSeconds(m_enemy.Informations.WaveDelay + MainGameplay.Instance.EnemyWaveDelayBonus);
            FillAvailableCases();
        }

        Clean();
    }

    /// <summary>
    /// Walks the pool, subtracting each weight from a random roll. With weights 2, 0 and 3 (total
    /// 5) and a roll of 3.5: 3.5 &gt; 2 leaves 1.5, the zero weight is skipped, and 1.5 &lt;= 3
    /// picks the third sequence.
    /// </summary>
    public AISequenceActions GetWeightedRandomSequenceInternal(List<AISequenceActions> sequences, float totalWeight) {
        float rnd = Random.Range(0f, totalWeight);
        foreach (AISequenceActions action in sequences) {
            if (Mathf.Abs(action.Weight) < 0.001f) {
                continue;
            }

            if (rnd <= action.Weight) {
                return action;
            } else {
                rnd -= action.Weight;
            }
        }

        // Reached when no weight covers the roll, for example with an empty pool.
        return null;
    }

    public float GetTotalWeightInternal(List<AISequenceActions> sequences) {
        float totalWeight = 0;
        foreach (AISequenceActions action in sequences) {
            totalWeight += action.Weight;
        }

        return totalWeight;
    }

    /// <summary>
    /// Before each action it applies a pending pause request and waits out the pause. It stops
    /// early once the enemy dies, so the rest of the sequence is dropped.
    /// </summary>
    public IEnumerator PlayActionInternal(AISequenceActions actions) {
        foreach (AISequenceAction sequenceAction in actions.List) {
            if (m_enemy.RequestPause) {
                m_enemy.PauseAI();
                m_enemy.RequestPause = false;
            }

            while (m_enemy.IsPaused()) {
                yield return new WaitForEndOfFrame();
            }

            yield return ExecuteAIAction(sequenceAction);
            if (!m_enemy.IsAlive) {
                break;
            }
        }
    }

    /// <summary>
    /// Revives only if the egg survived the delay. It clears the egg flag, unpauses the AI and
    /// plays the revive animation.
    /// </summary>
    IEnumerator RebirthDelay() {
        yield return new WaitForSeconds(RebirthTime);
        if (m_enemy.IsAlive) {
            m_isEgg = false;
            m_enemy.UnPauseAI();
            m_enemy.SetState("Idle");
            m_enemy.PlayAction("Revive", false);
            // Re-arms knockdown, so the next time Life reaches 1 the loop makes another, weaker
            // egg.
            m_enemy.LifeMin = 1;
        }
    }

    /// <summary>
    /// Destroys every rock still present and empties the list. It runs when the enemy becomes an
    /// egg.
    /// </summary>
    void CleanRocks() {
        foreach (RockBoardItem rock in m_rocks) {
            if (rock != null) {
                rock.DestroyRock();
            }
        }

        m_rocks.Clear();
    }

    protected override IEnumerator AttackSpecial1() {
        if (m_isEgg) {
            yield break;
        }

        // With no rock on the board, one is placed first, and its 1 s delay is awaited before the
        // cast.
        if (m_rocks.Count == 0) {
            yield return AttackSpecial2();
        }

        m_enemy.PlayAction("AttackCast", false);
        m_enemy.SetState("AttackCycle");
        var soundLaser = SoundsManager.PlaySound("event:/SFX/Enemy/phoenix/SFX_Phoenix_attack_01", null, new System.Nullable<float>());

        yield return new WaitForSeconds(0.64f);

        float laserProgress = 0;
        // The sweep angle runs from 0 to -π. The direction (-cos a, sin a) starts pointing left at
        // (-1, 0), points straight down at -π/2 and ends pointing right at (1, 0).
        float endLaser = -Mathf.PI;

        m_laserBeam.StartLaser();
        m_laserBeam.gameObject.SetActive(true);

        while (laserProgress >= endLaser) {
            bool skipHero = false;
            Vector2 laserDir = new Vector2(-Mathf.Cos(laserProgress), Mathf.Sin(laserProgress));
            // A 10-unit ray on the hero layer mask. Rocks are matched below by comparing their
            // transform with the one this ray hits.
            m_rayCast = Physics2D.Raycast(m_laserBeam.transform.position, laserDir, 10, m_heroMask);

            if (m_rayCast.transform != null) {
                m_laserImpact.SetActive(true);
                m_laserImpact.transform.position = m_rayCast.point;
                m_laserBeam.DrawLaser(m_laserBeam.transform.position, m_rayCast.point);

                // Only rocks not yet hit take damage. Rocks marked WasHit are destroyed after the
                // sweep.
                foreach (RockBoardItem rock in m_rocks) {
                    if (rock.WasHit) {
                        continue;
                    }

                    if (rock != null && m_rayCast.transform != null && rock.transform == m_rayCast.transform) {
                        rock.DamageRock();
                    }
                }

                if (!skipHero) {
                    foreach (HeroView hero in MainGameplay.Instance.PlayerUnits) {
                        // Skips heroes that are dead, whose group can avoid attacks, or that were
                        // hit within the last few frames.
                        if (AlreadyHit(hero) || hero.Life <= 0 || hero.GetGroup().CanAvoidAttack) {
                            continue;
                        }

                        if (hero.transform == m_rayCast.transform) {
                            hero.DoDamage(GetDamage(Attack.AttackValue), HitType.FightNormal);

                            // Tick 10 drops by one each frame and the entry is removed below 0, so
                            // this hero cannot be damaged again for the next 10 sweep frames.
                            HeroHitTick heroHitTick = new HeroHitTick();
                            heroHitTick.Tick = 10;
                            heroHitTick.Unit = hero;
                            m_heroHits.Add(heroHitTick);
                        }
                    }
                }
            } else {
                m_laserImpact.SetActive(false);
                // When nothing is hit, the beam is drawn 2 units long and the impact effect is
                // hidden.
                m_laserBeam.DrawLaser(m_laserBeam.transform.position, (Vector2)m_laserBeam.transform.position + laserDir * 2);
            }

            yield return new WaitForEndOfFrame();
            // Speed example: BulletSpeed 10 turns 0.5 radians per second, so the half turn from 0
            // to -π takes about 6.3 s.
            laserProgress -= 0.05f * Attack.BulletSpeed * Time.deltaTime;

            for (int i = m_heroHits.Count - 1; i >= 0; i--) {
                m_heroHits[i].Tick--;
                if (m_heroHits[i].Tick < 0) {
                    m_heroHits.RemoveAt(i);
                }
            }

            // While LifeMin is 1, Life 1 is the knockdown value, so the sweep ends here and the
            // main loop can turn the enemy into an egg.
            if (m_enemy.Life <= 1) { // If you set it to 0 the on kill anim will be cancel
                break;
            }
        }

        soundLaser.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        m_laserBeam.StopLaser();
        m_laserImpact.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        m_enemy.PlayAction("AttackToStatic", false);
        m_enemy.SetState("Idle");

        // Walks backwards so RemoveAt does not skip entries. Rocks the beam hit are destroyed now.
        for (int i = m_rocks.Count - 1; i >= 0; i--) {
            if (m_rocks[i].WasHit) {
                m_rocks[i].DestroyRock();
                m_rocks.RemoveAt(i);
            }
        }
    }

    bool AlreadyHit(UnitView unit) {
        foreach (HeroHitTick hit in m_heroHits) {
            if (hit.Unit == unit) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Starts the fall on MainGameplay so it does not hold up the sequence. RockFall adds its rock
    /// before its first yield, so the two-rock cap counts it at once.
    /// </summary>
    protected override IEnumerator AttackCase(int index) {
        if (m_rocks.Count >= 2 || m_isEgg) {
            yield break;
        }

        MainGameplay.Instance.StartCoroutine(RockFall(index));
    }

    /// <summary>
    /// If the chosen case holds a moveable item, the rock goes to the case of the first hero group
    /// standing elsewhere. If that case also holds one, it goes to a case from GetNoItemCase.
    /// </summary>
    IEnumerator RockFall(int index) {
        BoardCase boardCase = MainGameplay.Instance.Board.Cases[index];
        if (boardCase.CurrentItemOnTile != null && boardCase.CurrentItemOnTile.GetComponent<MoveableBoardItem>() != null) {
            foreach (HeroGroupView heroGroup in MainGameplay.Instance.PlayerGroups) {
                if (heroGroup.GetCase() != null && heroGroup.GetCase() != boardCase) {
                    boardCase = heroGroup.GetCase();
                    break;
                }
            }

            if (boardCase.CurrentItemOnTile != null && boardCase.CurrentItemOnTile.GetComponent<MoveableBoardItem>() != null) {
                boardCase = MainGameplay.Instance.Board.GetNoItemCase();
            }
        }

        RockBoardItem rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, Attack.BulletResource);

        rock.Initialize(boardCase, true);
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 1);
        m_rocks.Add(rock);

        yield return new WaitForSeconds(1);

        rock.Show();
        yield return new WaitForSeconds(0.5f);

        BaseGameEvent.ShakeCameraLittle();

        // After the 1 s warning and the 0.5 s drop, any group on the case takes RockDamage and is
        // flown to a free case.
        if (rock.CurrentCase.CurrentGroup != null) {
            rock.CurrentCase.CurrentGroup.AreaDamage(GetDamage(RockDamage), false, true);
            rock.CurrentCase.CurrentGroup.MoveFly(MainGameplay.Instance.Board.GetFreeCase());
        }
    }

    /// <summary>
    /// Places a rock on a free case behind a 1 s target warning, capped at two rocks.
    /// AttackSpecial1 calls it when no rock exists.
    /// </summary>
    protected override IEnumerator AttackSpecial2() {
        if (m_rocks.Count >= 2) {
            yield break;
        }

        BoardCase boardCase = MainGameplay.Instance.Board.GetFreeCase();

        RockBoardItem rock = ResourcesManager.Instance.Instantiate<RockBoardItem>(ResourcesCollection.Fight, Attack.BulletResource);
        rock.Initialize(boardCase, false);
        rock.transform.position = boardCase.transform.position;

        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 1);
        m_rocks.Add(rock);
        yield return new WaitForSeconds(1);
        rock.Show();
        BaseGameEvent.ShakeCameraLittle();
        // Phoenix rock did no damage
    }

    /// <summary>
    /// Entry of m_heroHits: a hero the laser hit and the frames left before it can be hit again.
    /// </summary>
    private class HeroHitTick {
        public UnitView Unit;
        public float Tick;
    }
}
