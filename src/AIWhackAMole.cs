/*
 * Runs a whack-a-mole enemy that throws a hammer onto board case 5 and then steps it between cases
 * until it hits a hero group. BeforeStart finds the hammer and its body and shadow views under the
 * sprite, and Attack1 relies on those references. HammerBehavior checks the starting case, then
 * repeatedly picks a neighbour with GetNewCase, tweens the hammer there and checks again.
 * m_hasHit, which CheckDamage sets, ends the loop, as does a dead enemy or a case with no usable
 * neighbour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIWhackAMole : BaseAI
{
    public AIAttackDefinition Attack;

    private bool m_hasHit = false;
    private GameObject m_hammer;
    private ActorViewStandAlone m_hammerBodyView;
    private ActorViewStandAlone m_hammerShadowView;
    public float MoveTimePerCase = 0.2f;
    public float HitDelay = 0.15f;

    public AIWhackAMole(EnemyView enemy) : base(enemy)
    {
        List<FieldData> listData = enemy.Informations.AIParams;
        Attack = listData[0].AttackDefinition;
        ListActions = listData[1].ListSequenceActions;
        MoveTimePerCase = listData[0].FloatValue;
        HitDelay = listData[1].FloatValue;
    }

    public override void BeforeStart()
    {
        // These named children must exist under the sprite, since Attack1 and CheckDamage use all
        // three references.
        m_hammer = m_enemy.SpriteRenderer.transform.Find("HammerItem").gameObject;
        m_hammerBodyView = m_hammer.transform.Find("HammerBody").GetComponentInChildren<ActorViewStandAlone>();
        m_hammerShadowView = m_hammer.transform.Find("HammerShadow").GetComponentInChildren<ActorViewStandAlone>();
    }

    protected override IEnumerator Attack1()
    {
        m_enemy.SetState("IdleNoHammer");
        m_enemy.PlayAction("Throwing", false);
        // Zero-duration tweens snap the body 1 unit up and make the shadow fully transparent
        // before the hammer appears.
        LeanTween.moveLocalY(m_hammerBodyView.gameObject, 1f, 0f);
        LeanTween.alpha(m_hammerShadowView.gameObject, 0f, 0f);
        yield return new WaitForSeconds(m_enemy.GetActionDuration("Throwing"));

        m_hammer.transform.position = MainGameplay.Instance.Board.Cases[5].transform.position;
        m_hammerShadowView.gameObject.SetActive(true);
        m_hammer.SetActive(true);
        // Over the same 0.5 seconds the body drops from 1 to 0 while the shadow fades in, so the
        // hammer appears to land on case 5.
        LeanTween.moveLocalY(m_hammerBodyView.gameObject, 0f, 0.5f).setEaseInOutSine();
        LeanTween.alpha(m_hammerShadowView.gameObject, 1f, 0.5f).setEaseInOutSine();
        yield return new WaitForSeconds(0.5f);

        yield return HammerBehavior(MainGameplay.Instance.Board.Cases[5]);
        yield break;
    }

    protected IEnumerator HammerBehavior(BoardCase boardCase)
    {
        BoardCase oldCase = boardCase;
        m_hasHit = false;
        yield return CheckDamage(boardCase);

        while (!m_hasHit)
        {
            // oldCase is updated through ref, so the hammer never steps straight back to the case
            // it just left.
            boardCase = GetNewCase(boardCase, ref oldCase);
            if(boardCase == null)
            {
                break;
            }
            LeanTween.move(m_hammer, boardCase.transform.position, MoveTimePerCase);
            yield return new WaitForSeconds(MoveTimePerCase);
            yield return CheckDamage(boardCase);
            // The hammer stops walking if the enemy dies during the attack.
            if (m_enemy.Life <= 0f)
                break;
        }
        yield break;
    }

    private BoardCase GetNewCase(BoardCase currentCase, ref BoardCase oldCase)
    {
        List<BoardCase> lTarget = new List<BoardCase>();
        // Only the four orthogonal neighbours qualify, because the centre and the diagonals (where
        // abs(i) + abs(j) is 2) are skipped. From (1,1) the candidates are (0,1), (2,1), (1,0) and
        // (1,2), less the previous case and any case off the board.
        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                if (i == 0 && j == 0)
                    continue;
                if (Mathf.Abs(i) + Mathf.Abs(j) == 2)
                    continue;
                BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(currentCase.X + i, currentCase.Y + j);
                if (boardCase != null && boardCase != currentCase && boardCase != oldCase)
                {
                    lTarget.Add(boardCase);
                }
            }
        }
        // With no candidate, oldCase is left unchanged and the null result ends HammerBehavior.
        if (lTarget.Count <= 0)
        {
            return null;
        }
        else
        {
            oldCase = currentCase;
            return lTarget[UnityEngine.Random.Range(0, lTarget.Count)];
        }
    }

    private IEnumerator CheckDamage(BoardCase boardCase)
    {
        // An empty case adds no delay, so the hammer keeps moving at MoveTimePerCase.
        if (boardCase.CurrentGroup != null)
        {
            yield return new WaitForSeconds(HitDelay);
            m_hammerBodyView.PlayAction("Attack", false);
            yield return new WaitForSeconds(0.85f);
            // The case is checked again after the 0.85 second swing. If the group left in the
            // meantime, the strike becomes a miss with a camera shake.
            if (boardCase.CurrentGroup != null)
            {
                m_hasHit = true;
                boardCase.CurrentGroup.StartStun();
                boardCase.DoDamage(GetDamage(Attack.AttackValue));
                foreach (HeroView hero in boardCase.CurrentGroup.Units)
                {
                    // Heroes squash to 0.2 height in 0.1 seconds and bounce back to full height
                    // after a 0.3 second delay.
                    LeanTween.scaleY(hero.gameObject, 0.2f, 0.1f);
                    LeanTween.scaleY(hero.gameObject, 1f, 0.4f).setEaseOutBounce().setDelay(0.3f);
                }
                yield return new WaitForSeconds(0.2f);
                m_hammerShadowView.gameObject.SetActive(false);
                m_hammerBodyView.PlayAction("Hide", false);
                yield return new WaitForSeconds(0.24f);
                m_hammer.SetActive(false);
                // The stun lasts from the strike until the hammer has hidden, about 0.44 seconds.
                boardCase.CurrentGroup.StopStun();
                m_enemy.SetState("Idle");
                m_enemy.PlayAction("Landing", false);
            }
            else
            {
                Camera.main.GetComponent<CameraTools>().Shake(0.05f, 20f, 0.5f);
                yield return new WaitForSeconds(0.2f);
                m_hammerBodyView.PlayAction("Hide", false);
                yield return new WaitForSeconds(0.24f);
            }
        }
    }
}
