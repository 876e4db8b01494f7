using UnityEngine;

/// <summary>
/// The clickable marker beside a location the player may go to next. The first click among the
/// markers shown takes the run there; later clicks are ignored until the map is shown again.
/// </summary>
public class LocationNodeTarget : MonoBehaviour
{
    static bool s_clicked = false;

    LocationNode m_node;

    public void Initialize(LocationNode node)
    {
        m_node = node;
        s_clicked = false;
    }

    /// <summary>
    /// Gives the location back its plain look before the marker goes.
    /// </summary>
    public void ResetNode()
    {
        if (m_node != null && m_node.View != null)
        {
            m_node.View.GetComponent<UIImageSwitch>().SetState("On");
        }
    }

    public void OnClick()
    {
        if (s_clicked || m_node == null || MainGameplay.Instance.IsGameOver)
        {
            return;
        }

        s_clicked = true;
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
        MainGameplay.Instance.GameHistory.ClickNextLocation(m_node);
    }
}
