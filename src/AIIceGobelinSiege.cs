/*
 * Enemy AI with a row ice wind that has a configurable anticipation pause, plus a two-call tornado
 * attack that shoves every hero group in one direction across the board. Attack1 alternates
 * through m_index. The first call telegraphs a direction and stores it. The next call pushes the
 * groups and collects the ones that collided or carry a group effect in m_groupsToDamage; it then
 * shakes and damages them one by one. MoveGroup is the per-case step of that push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIIceGobelinSiege : BaseAI {
    public AIAttackDefinition Attack;
    public AIIceGobelinSiege(EnemyView enemy) : base(enemy)
    {
        var data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
        // Field initializers run first, so this value replaces the 1.5 default for every instance.
        PauseWindAnticipationWindAction = data[0].FloatValue;
    }
    public float PauseWindAnticipationWindAction = 1.5f;
    List<HeroGroupView> m_groupsToDamage = new List<HeroGroupView>();
    /// <summary>
    /// Stores the direction chosen by the telegraph call of Attack1. Null means the next call
    /// starts a new telegraph.
    /// </summary>
    int? m_index = null;
    private int m_row = -1;
    /// <summary>
    /// Indices 9/5, 10/4 and 11/3 map to rows 2, 1 and 0. While a wind is already running, a new
    /// call moves to the index's row if it differs, and otherwise to a random other row.
    /// </summary>
    protected override IEnumerator AttackAround(int index)
    {
        if (m_row < 0)
        {
            if (index == 9 || index == 5)
                m_row = 2;
            else if (index == 10 || index == 4)
                m_row = 1;
            else if (index == 11 || index == 3)
                m_row = 0;
        }
        else
        {


            bool didMatch = false;
            if (m_row != 2)
                if (index == 9 || index == 5)
                {
                    m_row = 2;
                    didMatch = true;
                }

            if (!didMatch && m_row != 1)
                if (index == 10 || index == 4)
                {
                    m_row = 1;
                    didMatch = true;
                }

            if (!didMatch && m_row != 0)
                if (index == 11 || index == 3)
                {
                    m_row = 0;
                    didMatch = true;
                }


            if (!didMatch)
            {
                if (m_row == 0)
                    m_row = Random.Range(1, 3);
                else if (m_row == 1)
                {
                    if (Random.Range(0, 2) == 1)
                        m_row = 0;
                    else
                        m_row = 2;
                }
                else if (m_row == 2)
                    m_row = Random.Range(0, 2);
            }
        }
        MainGameplay.Instance.StartCoroutine(Wind(index, m_row));
        yield break;
    }


    IEnumerator Wind(int index, int row)
    {
        ActorViewStandAlone iceWind = ResourcesManager.Instance.Instantiate<ActorViewStandAlone>(ResourcesCollection.Fight, ResourcesFight.FX_IceWind);
        Vector3 scale = Vector3.one;
        BoardCase firstCase = MainGameplay.Instance.Board.GetCaseAt(1, row);
        bool inverse = false;
        iceWind.transform.position = firstCase.transform.position;
        // Indices above 8 mirror the effect and sweep columns 0 to 2, while other indices sweep 2
        // to 0. Cases are visited 0.2 s apart after the configured pause, and only unprotected
        // groups without a group effect are encased.
        if (index > 8)
        {
            scale = new Vector3(-1, 1, 1);
            iceWind.transform.localScale = scale;
            inverse = true;
        }

        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_coldWind_attack_01");
            
        iceWind.PlayAction("Anticipation", false);
        yield return new WaitForSeconds(PauseWindAnticipationWindAction);
        iceWind.PlayAction("Blow", false);
        GameObject.Destroy(iceWind.gameObject, 1.12f);
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < 3; i++)
        {
            BoardCase boardCase;
            if (inverse)
                boardCase = MainGameplay.Instance.Board.GetCaseAt(i, row);
            else
                boardCase = MainGameplay.Instance.Board.GetCaseAt(2 - i, row);

            if (boardCase.CurrentGroup != null && boardCase.CurrentGroup.CanAvoidAttack == false && boardCase.CurrentGroup.HasGroupEffect() == false)
            {
                IceBlockGroupEffect iceBlock = ResourcesManager.Instance.Instantiate<IceBlockGroupEffect>(ResourcesCollection.Fight, ResourcesFight.GroupIceBlock);
                iceBlock.Apply(boardCase.CurrentGroup);
                boardCase.CurrentGroup.LinkGroupEffect((boardCase.CurrentGroup.CanAvoidAttack == false));
            }
            yield return new WaitForSeconds(0.2f);

        }
        m_row = -1;
        yield break;
    }
    protected override IEnumerator Attack1()
    {
        m_groupsToDamage.Clear();
        // Random.Range(0, 12) gives 0 to 11. This roll matters only in the telegraph call, because
        // the second call replaces it with the stored m_index.
        int index = Random.Range(0, 12);
        if (m_index == null)
        {
            m_enemy.PlayAction("Attack", false);
            BaseGameEvent.ShakeCameraLittle(0.8f);
            m_index = index;

            var fx = ResourcesManager.Instance.Instantiate<ActorView>(ResourcesCollection.Fight, ResourcesFight.FX_IceBoardWind);
            fx.transform.position = MainGameplay.Instance.Board.GetCaseAt(1, 1).transform.position;
            // The rotation encodes the push direction: indices 0–2 give 0°, 3–5 give 90°, 6–8 give
            // 180° and 9–11 give -90°.
            if (index < 3)
                fx.transform.localRotation = Quaternion.Euler(0, 0, 0);
            else if (index < 6)
                fx.transform.localRotation = Quaternion.Euler(0, 0, 90);
            else if ( index< 9)
                fx.transform.localRotation = Quaternion.Euler(0, 0, 180);
            else 
                fx.transform.localRotation = Quaternion.Euler(0, 0, -90);

            fx.PlayAction("Blow", false);
            GameObject.Destroy(fx.gameObject, 2);
            // The push itself waits for the next Attack1 call.
            yield break;
        }
        index = m_index.Value;
          
        SoundsManager.PlaySound( "event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_tornado_01");

        GameObject tornado = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_IceTornado);
        tornado.transform.position = MainGameplay.Instance.Board.GetCaseAt(1, 1).transform.position;
        float amplitude = 2;
        float time = 1;
        GameObject.Destroy(tornado, time);

        // The tornado starts 2 units from the board centre, on the side opposite the push. It
        // tweens that axis to ±2 over 1 s and is destroyed after the same 1 s.
        if (index < 3)
        {
            tornado.transform.position += new Vector3(0, -amplitude, 0);
            LeanTween.moveY(tornado, amplitude, time);
        }
        else if (index < 6)
        {
            tornado.transform.position += new Vector3( amplitude, 0,0);
            LeanTween.moveX(tornado, -amplitude, time);
        }
        else if (index < 9)
        {
            tornado.transform.position += new Vector3(0, amplitude, 0);
            LeanTween.moveY(tornado, -amplitude, time);
        }
        else
        {
            tornado.transform.position += new Vector3(-amplitude, 0, 0);
            LeanTween.moveX(tornado, amplitude, time);
        }

        yield return new WaitForSeconds(0.5f);

        int directionX = 0;
        int directionY = 0;
        // Each branch processes the leading row or column first, so a case is vacated before the
        // group behind it tries to move in; for an upward push (index 0–2), rows go 2, 1, 0.
        // MoveGroup takes y before x.
        if (index < 3)
        {
             directionY = 1;
            for (int  j = 2; j >= 0; j--)
                for (int i = 0; i < 3; i++)
                     MoveGroup( directionX, directionY, j, i);
        }
        else if (index < 6)
        {
            directionX = -1;
            for (int j = 0; j < 3; j++)
                for (int i = 2; i >= 0; i--)
                     MoveGroup( directionX, directionY, i, j);
        }
        else if (index < 9)
        {
            directionY = -1;
            for (int j = 0; j < 3; j++)
                for (int i = 0; i < 3; i++)
                    MoveGroup( directionX, directionY, j, i);
        }
        else
        {
            directionX = 1;
            for (int  j = 2; j >= 0; j--)
                for (int i = 2; i >= 0; i--)
                    MoveGroup( directionX, directionY, i,j);
        }

        // Reset before the hits so that the following call starts a new telegraph.
        m_index = null;
        bool applyDamage = false;
        foreach (var item in m_groupsToDamage)
        {
            applyDamage = true;
            // Each hit unit's sprite jolts 0.2 units in the push direction and back over 0.1 s.
            foreach (var unit in item.Units)
                LeanTween.moveLocal(unit.SpriteRenderer.gameObject, new Vector3(directionX,directionY,0) * 0.2f, 0.1f).setLoopPingPong(1);

        }
        // Realtime waits here and below are not stretched by Time.timeScale.
        yield return new WaitForSecondsRealtime(0.1f);
        if (applyDamage)
        {
            yield return new WaitForSeconds(0.1f);
            foreach (var group in m_groupsToDamage)
            {
                group.AreaDamage(GetDamage(Attack.AttackValue), true, true);
                GameObject slashSource = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SlashSource);
                slashSource.transform.position = group.GetUnit(0).SpriteRenderer.transform.position + new Vector3(0, 0.05f, 0);
                slashSource.GetComponentInChildren<SpriteRenderer>().sortingOrder = 8000;
                slashSource.GetComponentInChildren<SpriteAnimation>().IgnoreTimeScale = true;
                BaseGameEvent.ShakeCameraLittle();
                yield return new WaitForSecondsRealtime(0.1f);
                // Groups that still carry a group effect are left stunned here.
                if (group.HasGroupEffect() == false)
                    group.StopStun();


            }
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }


    /// <summary>
    /// Pushes the group on case (x, y) by (directionX, directionY). A null case from GetCaseAt is
    /// treated as blocked.
    /// </summary>
    void MoveGroup( int directionX, int directionY ,int y, int x)
    {
        HeroGroupView group = MainGameplay.Instance.Board.GetCaseAt(x, y).CurrentGroup;
        if (group != null)
        {
            BoardCase newCase = MainGameplay.Instance.Board.GetCaseAt(x + directionX, y + directionY);
            BoardCase nextCase = MainGameplay.Instance.Board.GetCaseAt(x + directionX + directionX, y + directionY + directionY);
            bool alreadyDone = false;
            // A group with a group effect slides two cases when the case two steps away exists and
            // is empty. It is then stunned and queued for damage.
            if (group.HasGroupEffect() && nextCase != null && nextCase.CurrentGroup == null)
            {
                group.SetCase(nextCase);
                alreadyDone = true;
                m_groupsToDamage.Add(group);
                group.StartStun();
            }
            if (alreadyDone)
                return;
         


            // Otherwise a free neighbour takes the group, and damage and stun apply only if it has
            // a group effect. A blocked or missing neighbour leaves the group in place, stunned
            // and queued, so a plain group is hurt only when it collides.
            if (newCase != null && newCase.CurrentGroup == null)
            {
                group.SetCase(newCase);
                if (group.HasGroupEffect())
                {
                    m_groupsToDamage.Add(group);
                    group.StartStun();
                }
            }
            else
            {
                m_groupsToDamage.Add(group);
                group.StartStun();
            }
        }
    }
}
