using UnityEngine;

/// <summary>
/// Options canvas of the main menu: it opens the credits and goes back to the game.
/// </summary>
public class CanvasOptions : MonoBehaviour
{
    public CreditsManager CreditsPrefab;

    private CreditsManager m_credits;

    /// <summary>
    /// A second click while the credits roll opens no second copy.
    /// </summary>
    public void OnClickCredits()
    {
        if (m_credits != null)
            return;
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
        m_credits = Instantiate(CreditsPrefab);
    }

    /// <summary>
    /// Run as the menu's back action: hiding the canvas is all, the back stack drops the entry.
    /// </summary>
    public void BackToGame()
    {
        gameObject.SetActive(false);
    }
}
