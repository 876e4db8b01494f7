/*
 * Drives a lizard cook enemy that throws two bullets along a pair of preset paths while markers
 * flash on the cases they will cross. BeforeStart builds ten paths from child transforms under the
 * sprite renderer; paths 2k and 2k + 1 share the points of Path_k and use the same speed. An
 * attack picks an even path index, queues the matching markers, fires both bullets, and waits
 * until each has reported through BulletEnded before returning to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AILizardManCook : BaseAI
{
    /// <summary>
    /// Bullet speeds per path pair: Speed0 for paths 0 and 1, up to Speed4 for paths 8 and 9.
    /// </summary>
    public float Speed0;
    public float Speed1;
    public float Speed2;
    public float Speed3;
    public float Speed4;

    public AIAttackDefinition Attack;


    public float CheckDelay = 0.5f;
    public float NoTargetDelay = 0.5f;

    /// <summary>
    /// One marker to show on a board case, with an optional pause before the next marker appears.
    /// </summary>
    protected class TargetDescription
    {
        public bool WaitAfterTarget = false;
        public float WaitValue = 0f;

        public int CaseIndex = -1;
        public float Rotation = 0f;
        public ResourcesFight TargetResource = ResourcesFight.TargetAnimation;

        public TargetDescription(int caseIndex)
        {
            CaseIndex = caseIndex;
        }

        /// <summary>
        /// Giving a wait value also turns the pause on.
        /// </summary>
        public TargetDescription(int caseIndex, float waitValue)
        {
            CaseIndex = caseIndex;
            WaitAfterTarget = true;
            WaitValue = waitValue;
        }
    }


    /// <summary>
    /// Number of bullets that have ended; AttackRoutine resets it and waits for it to reach two.
    /// </summary>
    private int m_bulletDestroyedCount = 0;
    /// <summary>
    /// Ten paths built in BeforeStart, each a list of world positions from a start point across the
    /// board and out.
    /// </summary>
    private List<Vector3>[] m_paths = new List<Vector3>[10];

    /// <summary>
    /// Expects at least seven AI parameters: the first two give the attack and the action list
    /// along with two delays, and the next five give the speeds.
    /// </summary>
    public AILizardManCook(EnemyView enemy) : base (enemy)
    {
        // AIParams 
        List<FieldData> aiParams = enemy.Informations.AIParams;
        // 1- skill definition
        Attack = aiParams[0].AttackDefinition;
        // 2- list of actions
        ListActions = aiParams[1].ListSequenceActions;
        //  3-Check Delay
        CheckDelay = aiParams[0].FloatValue;
        //  4-No Target Delay
        NoTargetDelay = aiParams[1].FloatValue;
        // 5- Speed 0
        Speed0 = aiParams[2].FloatValue;
        // 6- Speed 1
        Speed1 = aiParams[3].FloatValue;
        // 7- Speed 2
        Speed2 = aiParams[4].FloatValue;
        // 8- Speed 3
        Speed3 = aiParams[5].FloatValue;
        // 9- Speed 4
        Speed4 = aiParams[6].FloatValue;
    }
    public override void BackstageInitialisation() //Backstage because the references are not yet loaded at firstinit
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();

        // Both path ends are world positions read once, so the paths keep these positions even if
        // the enemy moves later.
        Vector3 pathStartLeft = m_enemy.SpriteRenderer.transform.Find("Path_Start_Left").transform.position;
        Vector3 pathStartRight = m_enemy.SpriteRenderer.transform.Find("Path_Start_Right").transform.position;
        int x = 0;

        for (int i = 0; i < 10; i++)
        {
            // Pairs paths on one child: for i = 5, x = (5 - 1) / 2 = 2, so paths 4 and 5 both use
            // Path_2.
            x = (((i - (i % 2)) / 2));
            Transform pathParent = m_enemy.SpriteRenderer.transform.Find("Path_" + x);
            m_paths[i] = new List<Vector3>();

            // Paths 0 to 7: even ones enter at the left start, cross children 0, 1 and 2, and
            // leave at the right start; odd ones run the same points in reverse.
            if (i < 8)
            {
                bool ShouldInvert = (i % 2 == 0);

                if (i == 1)
                {
                    ShouldInvert = false;
                }

                if (ShouldInvert)
                {
                    m_paths[i].Add(pathStartLeft);

                    for (int pathIt = 0; pathIt < 3; pathIt++)
                    {
                        m_paths[i].Add(pathParent.GetChild(pathIt).transform.position);
                    }

                    m_paths[i].Add(pathStartRight);
                }
                else
                {
                    m_paths[i].Add(pathStartRight);

                    for (int pathIt = 2; pathIt >= 0; pathIt--)
                    {
                        m_paths[i].Add(pathParent.GetChild(pathIt).transform.position);
                    }

                    m_paths[i].Add(pathStartLeft);
                }
            }
            else
            {
                // Paths 8 and 9 return to where they started: path 8 goes out and back on the left
                // through children 0 to 2, path 9 on the right through the children from the last
                // down to index 3.
                if (i % 2 == 0)
                {
                    m_paths[i].Add(pathStartLeft);

                    for (int pathIt = 0; pathIt < 3; pathIt++)
                    {
                        m_paths[i].Add(pathParent.GetChild(pathIt).transform.position);
                    }

                    m_paths[i].Add(pathStartLeft);
                }
                else
                {
                    m_paths[i].Add(pathStartRight);

                    for (int pathIt = pathParent.childCount - 1; pathIt > 2; pathIt--)
                    {
                        m_paths[i].Add(pathParent.GetChild(pathIt).transform.position);
                    }

                    m_paths[i].Add(pathStartRight);
                }
            }
        }
    }

    private List<TargetDescription> m_targets = new List<TargetDescription>();

    protected override IEnumerator AttackCase(int index)
    {
        // Random even start 0, 2, 4, 6 or 8. An index below 5 overrides it with index * 2, so
        // index 3 fires paths 6 and 7.
        int rng = UnityEngine.Random.Range(0, 5) * 2;

        if (index < 5)
        {
            rng = index * 2;   
        }
        
        yield return AttackRoutine(rng);
    }
    protected override IEnumerator Attack1()
    {
        int rng = UnityEngine.Random.Range(0, 5) * 2;
        yield return AttackRoutine(rng);

    }

    public IEnumerator AttackRoutine(int rng)
    {
        // The marker list is filled before ShowTargets starts, since ShowTargets walks it.
        PopulateTargetList(rng);

        MainGameplay.Instance.StartCoroutine(ShowTargets());

        // Reset before the bullets exist, so the wait below counts only this attack's two.
        m_bulletDestroyedCount = 0;
        m_enemy.SetState("IdleEmpty");
        m_enemy.PlayAction("Attack", false);
        yield return new WaitForSeconds(0.2f);
        SoundsManager.PlaySound("event:/SFX/Enemy/lizardCook/SFX_LizardCook_attack_01");
        yield return new WaitForSeconds(0.68f);
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_whirlingThrow_01");
        for (int i = 0; i < 2; i++)
        {
            // Bullets fire on paths rng and rng + 1, each starting at its path's first point.
            BulletFollowPath myBullet = CreateBullet(m_paths[rng + i][0], rng + i);
            myBullet.Path = m_paths[rng + i].ToArray();
        }

        // The attack finishes only after both bullets have reached the 80 % mark or the end of
        // their path.
        while (m_bulletDestroyedCount < 2)
        {
            yield return new WaitForEndOfFrame();
        }

        m_enemy.SetState("Idle");
        m_enemy.PlayAction("Recup", false);
    }

    protected BulletFollowPath CreateBullet(Vector3 position, int pathIndex)
    {
        BulletFollowPath bullet = ResourcesManager.Instance.Instantiate<BulletFollowPath>(ResourcesCollection.Fight, ResourcesFight.CookBullet);
        bullet.Speed = GetSpeed(pathIndex);
        bullet.transform.position = position;
        bullet.Damage = GetDamage(Attack.AttackValue);
        bullet.DestroyAtEnd = true;
        // The bullet ends at 80 % of its path or at the path's end and is not removed on a hit;
        // either way BulletEnded runs through DoOnPercentOrDestroy.
        bullet.DestroyOnPercent = true;
        bullet.DestroyedOnHit = false;
        bullet.Percent = 0.8f;
        bullet.LifeTime = 99f; // off
        bullet.DoOnPercentOrDestroy = BulletEnded;

        return bullet;
    }

    private void BulletEnded()
    {
        m_bulletDestroyedCount++;
    }

    private float GetSpeed(int pathIndex)
    {
        // Maps a path index to its pair: paths 6 and 7 give 3 and use Speed3; any index from 10 up
        // gets speed 0.
        pathIndex = Mathf.FloorToInt(pathIndex / (float)2);

        switch (pathIndex)
        {
            case 0:
                return Speed0;
            case 1:
                return Speed1;
            case 2:
                return Speed2;
            case 3:
                return Speed3;
            case 4:
                return Speed4;
            default:
                return 0;
        }
    }

    private void PopulateTargetList(int rng)
    {
        // Markers for each even rng; any other value leaves the list empty. An entry with 0.2
        // holds the next marker back by 0.2 s, so rng 8 shows cases 0 and 6 together, then 3, 4
        // and 5 at 0.2 s steps.
        m_targets.Clear();
        
        if (rng == 0)
        {
            m_targets.Add(new TargetDescription(2));
            m_targets.Add(new TargetDescription(8, 0.2f));
            m_targets.Add(new TargetDescription(5));
        }
        else if (rng == 2)
        {
            m_targets.Add(new TargetDescription(1));
            m_targets.Add(new TargetDescription(7, 0.2f));
            m_targets.Add(new TargetDescription(4));
        }
        else if (rng == 4)
        {
            m_targets.Add(new TargetDescription(0));
            m_targets.Add(new TargetDescription(3, 0.2f));
            m_targets.Add(new TargetDescription(6));
        }
        else if (rng == 6)
        {
            m_targets.Add(new TargetDescription(2));
            m_targets.Add(new TargetDescription(8, 0.2f));
            m_targets.Add(new TargetDescription(1));
            m_targets.Add(new TargetDescription(7, 0.2f));
            m_targets.Add(new TargetDescription(0));
            m_targets.Add(new TargetDescription(6, 0.2f));
        }
        else if (rng == 8)
        {
            m_targets.Add(new TargetDescription(0));
            m_targets.Add(new TargetDescription(6, 0.2f));
            m_targets.Add(new TargetDescription(3, 0.2f));
            m_targets.Add(new TargetDescription(4, 0.2f));
            m_targets.Add(new TargetDescription(5));
        }  
    }    
    
    private IEnumerator ShowTargets()
    {
        // Markers without a wait appear in the same frame as the next one.
        foreach (TargetDescription target in m_targets)
        {
            CreatePathTarget(target);
            if (target.WaitAfterTarget)
            {
                yield return new WaitForSeconds(target.WaitValue);
            }
        }
    }

    private Transform CreatePathTarget(TargetDescription desc)
    {
        Transform targetTransform = CreateTarget(desc.TargetResource).transform;
        // Placed on the case at CaseIndex and turned by Rotation about z, then removed after two
        // seconds.
        targetTransform.position = MainGameplay.Instance.Board.Cases[desc.CaseIndex].transform.position;
        targetTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, desc.Rotation));

        UnityEngine.Object.Destroy(targetTransform.gameObject, 2f);
        return targetTransform;
    }


}
