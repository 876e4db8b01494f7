/*
 * Drives an enemy whose AttackAround alternates between two calls. The first call, made while
 * m_index is empty, stores the side index, plays a wind effect and drops poison bombs on three
 * cases along one edge of the 3×3 board. The next call uses that stored side, sends a tornado
 * across the board and pushes hero groups one case in one direction through MoveGroup. Groups that
 * cannot move are stunned, bumped, damaged during a short time stop and then unstunned. Each bomb
 * falls in its own coroutine on MainGameplay after a 2 s warning.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIPoisonGobelinSiege : BaseAI {
    /// <summary>
    /// Damage given to each bomb, read from the same first AI parameter as Attack.
    /// </summary>
    public AttackType BombDamage;
    public AIAttackDefinition Attack;

    /// <summary>
    /// Side index saved by the setup call. Null means the next call is a setup call.
    /// </summary>
    private int? m_index;
    /// <summary>
    /// Groups blocked during a push. The list is cleared at the start of every call.
    /// </summary>
    private List<HeroGroupView> m_groupsToDamage = new List<HeroGroupView>();

    public AIPoisonGobelinSiege(EnemyView enemy) : base(enemy) {
        List<FieldData> aiParams = enemy.Informations.AIParams;
        Attack = aiParams[0].AttackDefinition;
        ListActions = aiParams[1].ListSequenceActions;

        BombDamage = aiParams[0].AttackTypeValue;
    }

    /// <summary>
    /// Index ranges 0-2, 3-5, 6-8 and 9 or more each choose one of four sides. For example, index 4
    /// rotates the wind 90° and targets cases 0, 1 and 2.
    /// </summary>
    protected override IEnumerator AttackAround(int index) {
        m_groupsToDamage.Clear();
        if (!m_index.HasValue) {
            m_index = index;

            int[] caseToSpawnBomb = new int[3];

            ActorView actorView = ResourcesManager.Instance.Instantiate<ActorView>(ResourcesCollection.Fight, ResourcesFight.FX_BoardWind);
            actorView.transform.position = MainGameplay.Instance.Board.GetCaseAt(1, 1).transform.position;
            if (index < 3) {
                actorView.transform.localRotation = Quaternion.Euler(0, 0, 0);
                caseToSpawnBomb[0] = 2;
                caseToSpawnBomb[1] = 5;
                caseToSpawnBomb[2] = 8;
            } else if (index < 6) {
                actorView.transform.localRotation = Quaternion.Euler(0, 0, 90);
                caseToSpawnBomb[0] = 0;
                caseToSpawnBomb[1] = 1;
                caseToSpawnBomb[2] = 2;
            } else if (index < 9) {
                actorView.transform.localRotation = Quaternion.Euler(0, 0, 180);
                caseToSpawnBomb[0] = 0;
                caseToSpawnBomb[1] = 3;
                caseToSpawnBomb[2] = 6;
            } else {
                actorView.transform.localRotation = Quaternion.Euler(0, 0, -90);
                caseToSpawnBomb[0] = 8;
                caseToSpawnBomb[1] = 7;
                caseToSpawnBomb[2] = 6;
            }

            actorView.PlayAction("Blow", false);
            GameObject.Destroy(actorView.gameObject, 2);

            foreach (int caseToShoot in caseToSpawnBomb) {
                BoardCase boardCase = MainGameplay.Instance.Board.Cases[caseToShoot];
                // A case that holds an item gets no bomb.
                if (boardCase.CurrentItemOnTile == null) {
                    MainGameplay.Instance.StartCoroutine(BombRoutine(boardCase));
                }
            }
            yield break;
        }

        // The second call ignores its own index and uses the stored side.
        index = m_index.Value;

        GameObject tornado = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_Tornado);
        tornado.transform.position = MainGameplay.Instance.Board.GetCaseAt(1, 1).transform.position;
        float amplitude = 2f;
        float time = 1f;
        // The tornado starts 2 units off the center case on the chosen side and tweens along that
        // axis for 1 s. Groups are moved at its midpoint.
        if (index < 3) {
            tornado.transform.position += new Vector3(0, -amplitude, 0);
            LeanTween.moveY(tornado, amplitude, time);
        } else if (index < 6) {
            tornado.transform.position += new Vector3(amplitude, 0, 0);
            LeanTween.moveX(tornado, -amplitude, time);
        } else if (index < 9) {
            tornado.transform.position += new Vector3(0, amplitude, 0);
            LeanTween.moveY(tornado, -amplitude, time);
        } else {
            tornado.transform.position += new Vector3(-amplitude, 0, 0);
            LeanTween.moveX(tornado, amplitude, time);
        }

        yield return new WaitForSeconds(time * 0.5f);

        int directionX = 0;
        int directionY = 0;

        // Groups nearest the side they are pushed toward move first, so each later group finds the
        // case ahead already vacated. With directionY 1, row y = 2 moves before rows 1 and 0.
        if (index < 3) {
            directionY = 1;
            for (int y = 2; y >= 0; y--) {
                for (int x = 0; x < 3; x++) {
                    MoveGroup(directionX, directionY, y, x);
                }
            }
        } else if (index < 6) {
            directionX = -1;
            for (int x = 0; x < 3; x++) {
                for (int y = 2; y >= 0; y--) {
                    MoveGroup(directionX, directionY, y, x);
                }
            }
        } else if (index < 9) {
            directionY = -1;
            for (int y = 0; y < 3; y++) {
                for (int x = 0; x < 3; x++) {
                    MoveGroup(directionX, directionY, y, x);
                }
            }
        } else {
            directionX = 1;
            for (int y = 2; y >= 0; y--) {
                for (int x = 2; x >= 0; x--) {
                    // The loop variables are passed swapped, so the outer loop walks the columns
                    // from x = 2 down, nearest the push side first.
                    MoveGroup(directionX, directionY, x, y);
                }
            }
        }

        // Cleared so the next call is a setup call again.
        m_index = null;

        bool applyDamage = false;
        foreach (HeroGroupView group in m_groupsToDamage) {
            applyDamage = true;
            foreach (HeroView heroView in group.Units) {
                // Each blocked unit's sprite nudges 0.2 units toward the push and back.
                LeanTween.moveLocal(heroView.SpriteRenderer.gameObject, new Vector3(directionX, directionY, 0) * 0.2f, 0.1f).setLoopPingPong(1);
            }
        }

        if (applyDamage) {
            yield return new WaitForSeconds(0.1f);

            foreach (HeroGroupView group in m_groupsToDamage) {
                group.AreaDamage(GetDamage(Attack.AttackValue), true, true);

                GameObject slashSource = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SlashSource);
                slashSource.transform.position = group.GetUnit(0).SpriteRenderer.transform.position + new Vector3(0, 0.05f, 0);
                slashSource.GetComponentInChildren<SpriteRenderer>().sortingOrder = 8000;
                SpriteAnimation spriteAnimation = slashSource.GetComponentInChildren<SpriteAnimation>();
                spriteAnimation.IgnoreTimeScale = true;

                BaseGameEvent.ShakeCameraLittle();
                // The slash sets IgnoreTimeScale and the wait uses real time, so both keep running
                // while StopTime holds the game's time.
                TimeManager.Instance.StopTime(0.5f);
                yield return new WaitForSecondsRealtime(0.1f);
                group.StopStun();
            }
        }
    }

    /// <summary>
    /// Shows a 2 s target warning, then drops a poison bomb from 2 units above the case over 0.5 s
    /// and explodes it there with BombDamage.
    /// </summary>
    IEnumerator BombRoutine(BoardCase boardCase) {
        CreateTarget(boardCase.transform.position, ResourcesFight.TargetAnimation, 2);

        yield return new WaitForSeconds(2);

        MoveableBombPoison bomb = ResourcesManager.Instance.Instantiate<MoveableBombPoison>(ResourcesCollection.Fight, ResourcesFight.MoveableBombPoison);
        bomb.transform.position = boardCase.transform.position + new Vector3(0, 2, 0);
        bomb.BoardCase = boardCase;
        bomb.Damage = GetDamage(BombDamage);

        LeanTween.moveY(bomb.gameObject, boardCase.transform.position.y, 0.5f).setEaseInCubic();

        yield return new WaitForSeconds(0.5f);

        bomb.Explode();
    }

    /// <summary>
    /// Moves the group at (x, y) one case along the direction when GetCaseAt returns a case there
    /// with no group on it. Otherwise the group is stunned and queued for damage. Pushing up
    /// (directionY 1), a group at y = 2 has no case ahead, and a group at y = 1 behind it is then
    /// blocked as well.
    /// </summary>
    void MoveGroup(int directionX, int directionY, int y, int x) {
        HeroGroupView heroGroupView = MainGameplay.Instance.Board.GetCaseAt(x, y).CurrentGroup;
        if (heroGroupView != null) {
            BoardCase newCase = MainGameplay.Instance.Board.GetCaseAt(x + directionX, y + directionY);
            if (newCase != null && newCase.CurrentGroup == null) {
                heroGroupView.SetCase(newCase);
            } else {
                m_groupsToDamage.Add(heroGroupView);
                heroGroupView.StartStun();
            }
        }
    }
}
