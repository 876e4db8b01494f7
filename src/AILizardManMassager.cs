/*
 * Drives a lizard masseur enemy that slams its whole column: each of the three rows is fractured
 * and gets an impact effect, and any hero group there is damaged and pushed sideways. The push
 * direction is chosen once per attack and kept in m_repulseToRight for MoveGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AILizardManMassager : BaseAI
{
    public AIAttackDefinition Attack;

    /// <summary>
    /// true pushes groups toward higher X.
    /// </summary>
    private bool m_repulseToRight;

    public AILizardManMassager(EnemyView enemy) : base(enemy)
    {
        // AIParams 
        List<FieldData> aiParams = enemy.Informations.AIParams;
        // 1- skill definition
        Attack = aiParams[0].AttackDefinition;
        // 2- list of actions
        ListActions = aiParams[1].ListSequenceActions;
    }

    public override void BackstageInitialisation() //Backstage because the references are not yet loaded at firstinit
    {
        InitializeLavaBoard();
    }

    public override void BeforeStart()
    {
        InitializeLavaBoardGroup();

    }

    protected override IEnumerator Attack1()
    {
        m_enemy.PlayAction("Attack", false);
        yield return new WaitForSeconds(0.2f);
        SoundsManager.PlaySound("event:/SFX/Enemy/lizardMasseur/SFX_LizardMasseur_attack_01");
        yield return new WaitForSeconds(0.6f);
        m_repulseToRight = true;

        // From column 1 the side is random; from column 0 groups go right, and from any other
        // column left.
        if (m_enemy.CurrentCell == 1)
        {
            m_repulseToRight = (UnityEngine.Random.Range(0, 2) > 0) ? true : false;
        }
        else
        {
            m_repulseToRight = (m_enemy.CurrentCell == 0) ? true : false;
        }

        BaseGameEvent.ShakeCameraBig();
        // All three rows of the enemy's column are hit in the same frame.
        for (int y = 0; y < 3; y++)
        {
            AttackCase(MainGameplay.Instance.Board.GetCaseAt(m_enemy.CurrentCell, y));
        }

    }

    protected void AttackCase(BoardCase boardCase)
    {
        // Expects a LavaCaseEffect on every hit case.
        LavaCaseEffect effect = boardCase.CurrentEffectOnTile as LavaCaseEffect;
        effect.SetState(LavaCaseState.Fractured, false);

        if (boardCase.CurrentGroup != null)
        {
            // Damage comes first, then the push, so the group is hit on the case it stood on.
            boardCase.DoDamage(GetDamage(Attack.AttackValue));
            MoveGroup(boardCase.CurrentGroup);
        }

        GameObject fxImpact;
        fxImpact = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BigImpactFX);
        fxImpact.transform.position = boardCase.transform.position;

    }

    private void MoveGroup(HeroGroupView group)
    {
        // Neighbour in the push direction, and the neighbour on the opposite side as a fallback.
        BoardCase repulsionCase = MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X + ((m_repulseToRight) ? 1 : -1), group.GetCase().Y);
        BoardCase repulsionCaseSecond = MainGameplay.Instance.Board.GetCaseAt(group.GetCase().X + ((m_repulseToRight) ? -1 : 1), group.GetCase().Y);

        // When the first neighbour is missing, as at the board edge, the group stays put even if
        // the other side is free.
        if(repulsionCase != null)
        {
            bool canGo = true;

            if (repulsionCase.CurrentGroup != null)
            {
                // With the first neighbour taken, the group goes one case further in the push
                // direction if that is free, else to the opposite side, else stays. Example:
                // pushing right from column 0 with column 1 taken lands in column 2 if it is free.
                BoardCase repulsionCaseThird = MainGameplay.Instance.Board.GetCaseAt(repulsionCase.X + ((m_repulseToRight) ? 1 : -1), repulsionCase.Y);

                if(repulsionCaseThird != null && repulsionCaseThird.CurrentGroup == null)
                {
                    repulsionCase = repulsionCaseThird;
                }
                else if(repulsionCaseSecond != null && repulsionCaseSecond.CurrentGroup == null)
                {
                    repulsionCase = repulsionCaseSecond;
                }
                else
                {
                    canGo = false;
                }
            }

            if (canGo)
            {
                group.SetCase(repulsionCase);
            }
        }
    }

}
