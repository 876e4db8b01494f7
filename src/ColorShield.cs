using UnityEngine;

/// <summary>
/// One piece of the cemetery boss's shield, in the board's colour. It breaks as soon as the board
/// changes colour, which is also when the boss loses its shield.
/// </summary>
public class ColorShield : MonoBehaviour
{
    public ActorViewStandAlone View;

    private AIBossCemetery m_boss;

    public void Initialize(AIBossCemetery boss, bool isBoardBlue)
    {
        m_boss = boss;
        m_boss.OnColorChange += OnColorChange;
        View.SetState(isBoardBlue ? "IdleBlue" : "IdlePink");
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
    }

    private void OnColorChange(bool isBoardBlue)
    {
        m_boss.OnColorChange -= OnColorChange;
        m_boss = null;
        View.PlayAction("Break", false);
        Destroy(gameObject, View.GetActionDuration("Break"));
    }

    private void OnDestroy()
    {
        if (m_boss != null)
            m_boss.OnColorChange -= OnColorChange;
    }
}
