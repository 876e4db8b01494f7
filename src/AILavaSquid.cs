/*
 * Drives a lava squid enemy that grabs whatever is nearest to it in one board column with one of
 * three tentacles, throws it, and drops a grabbed hero group back on the board with area damage.
 * BeforeStart must run before any attack, because it finds the tentacle animations and spawns the
 * nine steam effects that TentacleAttack, PierceSteam, ShowSteam and HideSteam use. Steam effect i
 * sits on board case i, so clearing steam along a column goes through the board's case index.
 * Clean destroys those effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AILavaSquid : BaseAI
{
    /// <summary>
    /// Read from the first AI parameter, which also supplies TentacleWaitTime.
    /// </summary>
    public AIAttackDefinition Attack;
    /// <summary>
    /// Seconds between the attack animation starting and the tentacle appearing; overwritten by the
    /// constructor.
    /// </summary>
    public float TentacleWaitTime = 1f;

    /// <summary>
    /// Animations for the three tentacle lengths; TentacleAttack moves and toggles each one's
    /// parent object, not the animation object itself.
    /// </summary>
    private SpriteAnimation m_tentacleSmall;
    private SpriteAnimation m_tentacleMedium;
    private SpriteAnimation m_tentacleBig;
    
    /// <summary>
    /// One steam effect per board case, indexed like Board.Cases; ShowSteam reads Cases[0] to
    /// Cases[8], so the board needs at least nine cases.
    /// </summary>
    private ActorViewStandAlone[] m_steamView = new ActorViewStandAlone[9];

    /// <summary>
    /// Expects at least two AI parameters: the first gives both the attack and the tentacle wait
    /// time, the second the action sequence.
    /// </summary>
    public AILavaSquid(EnemyView enemy) : base (enemy)
    { 
        // AIParams 
        List<FieldData> aiParams = enemy.Informations.AIParams;
        // 1- skill definition
        Attack = aiParams[0].AttackDefinition;
        // 2- list of actions
        ListActions = aiParams[1].ListSequenceActions;
        // 3- Tentacle wait time
        TentacleWaitTime = aiParams[0].FloatValue;
    }
    public override void BackstageInitialisation() //Backstage because the references are not yet loaded at firstinit
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();
        // Each tentacle is looked up by child name under the sprite renderer; the animation is
        // found below that child.
        m_tentacleSmall = m_enemy.SpriteRenderer.transform.Find("TentacleSmall").GetComponentInChildren<SpriteAnimation>();
        m_tentacleMedium = m_enemy.SpriteRenderer.transform.Find("TentacleMedium").GetComponentInChildren<SpriteAnimation>();
        m_tentacleBig = m_enemy.SpriteRenderer.transform.Find("TentacleBig").GetComponentInChildren<SpriteAnimation>();

        for (int i = 0; i < 9; i++)
        {
            m_steamView[i] = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SteamFX).GetComponent<ActorViewStandAlone>();
        }
        // Shows the steam at once, placing each effect on its case.
        ShowSteam();
    }
    //Attack a random line
    protected override IEnumerator Attack1()
    {
        // Picks column 0, 1 or 2, since the integer overload of Range excludes its upper bound.
        int rnd = UnityEngine.Random.Range(0, 3);
        yield return TentacleAttack(rnd);
    }

    //Attack where the squid is
    protected override IEnumerator AttackCase(int index)
    {
        // Only the column of the given case is used, so every case in a column gives the same
        // attack.
        yield return TentacleAttack(MainGameplay.Instance.Board.Cases[index].X);

    }
    //Attack a specific line
    protected IEnumerator TentacleAttack(int rnd)
    {
        // rnd is a column index. The coroutine ends quietly if the enemy reference is null here or
        // after the first wait.
        if (m_enemy == null)
        {
            yield break;
        }
        
        BoardCase firstCase = MainGameplay.Instance.Board.GetCaseAt(rnd, 0);
        HeroGroupView currentGroup = null;
        BaseBoardItem currentItem = null;
        // The big tentacle is the default, used when the nearest target is in row 0 or when the
        // column is empty (-1).
        SpriteAnimation currentTentacle = m_tentacleBig;

        // Scanned once, before the waits; the tentacle length and the steam cleared stay based on
        // this result even if the column changes meanwhile.
        int yClosest = GetYClosestObject(rnd);

        if (yClosest == 2)
        {
            currentTentacle = m_tentacleSmall;
        }else if (yClosest == 1)
        {
            currentTentacle = m_tentacleMedium;
        }

        m_enemy.PlayAction("Attack", false);
        m_enemy.SetState("AttackCycle");
        SoundsManager.PlaySound("event:/SFX/Enemy/iceSquid/SFX_IceSquid_attack_01b");

        yield return new WaitForSeconds(TentacleWaitTime);

        if (m_enemy == null)
        {
            yield break;
        }

        currentTentacle.IsPlaying = false;

        // The tentacle rises at the column's x and at the enemy's height.
        currentTentacle.transform.parent.position = new Vector3(firstCase.transform.position.x, m_enemy.transform.position.y, 0f);
        currentTentacle.transform.parent.gameObject.SetActive(true);
        
        currentTentacle.PlayOnce();

        // Runs alongside so steam clears while the tentacle extends; it gets the row from before
        // the waits, so an empty column clears all three cells.
        MainGameplay.Instance.StartCoroutine(PierceSteam(rnd, yClosest));

        yield return new WaitForSeconds(1.2f);
        SoundsManager.PlaySound("event:/SFX/Enemy/iceSquid/SFX_IceSquid_attack_01c");

        // An empty column is checked again at row 0 only, for a hero group that arrived during the
        // waits; an item arriving there is not grabbed.
        if (yClosest == -1)
        {
            firstCase = MainGameplay.Instance.Board.GetCaseAt(rnd, 0);

            if (firstCase.CurrentGroup != null)
            {
                yClosest = 0;
            }
        }

        if (yClosest != -1)
        {

            // The target is re-read at the chosen row after TentacleWaitTime plus 1.2 s, so
            // whatever occupies the cell now is what gets grabbed.
            firstCase = MainGameplay.Instance.Board.GetCaseAt(rnd, yClosest);
            currentGroup = firstCase.CurrentGroup;
            currentItem = firstCase.CurrentItemOnTile;

            // A shield absorbs the grab of the group and is consumed; an item on the same case can
            // still be grabbed below.
            if(firstCase.HasShield())
            {
                currentGroup = null;
                firstCase.DestroyShield();
            }

            if (currentGroup != null)
            {
                if (currentGroup.CanAvoidAttack)
                {
                    currentGroup = null;
                }
            }
            
            if (currentGroup != null)
            {
                currentGroup.StartStun();
                // The grabbed target flies to 0.2 units above the tentacle anchor in 0.45 s.
                currentGroup.MoveFly(currentTentacle.transform.parent.position + (Vector3.up * 0.2f), 0.45f);
            }else if (currentItem != null)
            {
                currentItem.Move(currentTentacle.transform.parent.position + (Vector3.up * 0.2f), 0.45f);
                // Disabling the component stops its Unity update callbacks while it is carried; it
                // is destroyed 0.15 s later.
                currentItem.enabled = false;
            }

        }

        yield return new WaitForSeconds(0.15f);

        if (yClosest != -1)
        {
            if (currentGroup != null)
            {
                // Bars stay hidden while the group is in the air and are shown again when it
                // lands.
                currentGroup.HideBars();
                
            }
            else if (currentItem != null)
            {
                UnityEngine.Object.Destroy(currentItem.gameObject);
            }
        }

        yield return new WaitForSeconds(0.03f);

        if (currentGroup != null)
        {
            yield return new WaitForSeconds(0.3f);
            // The hero lands on a random free case, or back on the case it was grabbed from when
            // none is left, and takes damage only after the landing movement ends.
            BoardCase freeCase = MainGameplay.Instance.Board.GetFreeCase();
            if (freeCase != null)
                firstCase = freeCase;
            currentGroup.MoveFly(firstCase, 0.1f);
            currentGroup.ShowRenderer();
            currentGroup.ShowBars();
            currentGroup.StopStun();

            while (currentGroup.IsMoving())
            {
                yield return new WaitForEndOfFrame();
            }
            currentGroup.AreaDamage(GetDamage(Attack.AttackValue), isCritical: false, staticFight: true);    
        }

        yield return new WaitForSeconds(0.5f);

        // The tentacle's parent is deactivated again, ready for the next grab.
        currentTentacle.transform.parent.gameObject.SetActive(false);

        // The enemy may be gone by the end of the sequence, so its return to Idle is guarded.
        if (m_enemy != null)
        {   
            m_enemy.PlayAction("AttackToStatic", false);
            m_enemy.SetState("Idle");
        }

    }
    //clear the steam along the line
    protected IEnumerator PierceSteam(int rnd, int y)
    {
        // Waits one second, then hides the column's steam from row 2 down to row y at 0.1 s steps;
        // y of -1 is clamped to 0. Example: y = 1 clears rows 2 and 1.
        yield return new WaitForSeconds(1f);

        for (int i = 2; i >= Mathf.Max(y, 0); i--)
        {
            int boardCase = MainGameplay.Instance.Board.GetCaseIndex(rnd, i);
            // Cells already hidden are skipped so their hide animation is not replayed.
            if (m_steamView[boardCase].CurrentState.Name != "Hided") {
                m_steamView[boardCase].SetState("Hided");
                m_steamView[boardCase].PlayAction("Hide", false);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    //call the steam
    protected override IEnumerator AttackSpecial1()
    {
        // Hides all steam after one second, keeps the board clear for two seconds, then brings it
        // back.
        m_enemy.PlayAction("Steam", false);
        yield return new WaitForSeconds(1f);
        HideSteam();
        yield return new WaitForSeconds(2f);
        ShowSteam();
        yield return new WaitForSeconds(0.2f);
    }

    private void ShowSteam()
    {
        // The counter pairs each effect with the case of the same index.
        var steam_iterator = 0;
        SoundsManager.PlaySound("event:/SFX/Enemy/lavaSquid/SFX_LavaSquid_attack_smokeBomb_01");
        foreach (var steam in m_steamView)
        {
            steam.SetState("Idle");
            steam.SetRandomFrame();
            steam.PlayAction("Show", false);
            // Repositioning here also undoes the 0.1 downward drift that HideSteam applies.
            steam.transform.position = MainGameplay.Instance.Board.Cases[steam_iterator].transform.position;
            steam_iterator += 1;
        }
    }
    private void HideSteam()
    {
        foreach (var steam in m_steamView)
        {
            // Only visible steam is hidden and lowered, so repeated hides don't stack the 0.1
            // drop.
            if (steam.CurrentState.Name != "Hided")
            {
                steam.SetState("Hided");
                steam.PlayAction("Hide", false);
                LeanTween.moveLocalY(steam.gameObject, steam.transform.localPosition.y - 0.1f, 0.4f);
            }
        }
    }


    private int GetYClosestObject(int caseX)
    {
        // Scans the column from row 2 down to row 0 and returns the first row holding a hero group
        // or an item without a BlockableBoardItem; blockable items are passed over. If nothing
        // qualifies, the loop leaves yReturn at -1. Example: a group at row 0 and a plain item at
        // row 2 give 2.
        int yReturn = 2;

        for (; yReturn >= 0; yReturn--)
        {
            var current_case = MainGameplay.Instance.Board.GetCaseAt(caseX, yReturn);

            if (current_case.CurrentGroup != null)
            {
                return yReturn;
            }
            
            if (current_case.CurrentItemOnTile != null)
            {
                var blockableComponent = current_case.CurrentItemOnTile.GetComponent<BlockableBoardItem>();
                if (blockableComponent == null)
                {
                    return yReturn;
                }    
            }
            
        }

        return yReturn;
    }

    public override void Clean()
    {
        // Destroys the nine steam effects created in BeforeStart.
        foreach (var steam in m_steamView)
        {
            UnityEngine.Object.Destroy(steam.gameObject);
        }
    }

}
