using Assets.Scripts.UI.ActorView;
using UnityEngine;

/// <summary>
/// A shield standing on a board case: it takes the hits aimed at the case until DamageCount is
/// used up, then the case breaks it.
/// </summary>
public class ShieldSpell : MonoBehaviour
{
    public float DamageCount;
    public ActorViewLite View;

    BoardCase m_case;

    public BoardCase Case
    {
        get { return m_case; }
    }

    public void SetCase(BoardCase boardCase)
    {
        m_case = boardCase;
        transform.position = boardCase.transform.position;
    }

    public void Hit(float damage)
    {
        DamageCount -= damage;
        if (DamageCount > 0f && View != null)
            View.PlayAction("Hit");
    }
}
