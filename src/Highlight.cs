using UnityEngine;

/// <summary>
/// Tutorial frame around a UI element: fades in when shown, fades out and destroys itself on Kill.
/// </summary>
public class Highlight : MonoBehaviour
{
    public CanvasGroup CanvasGroup;
    public float FadeDuration = 0.2f;

    private bool m_killed;

    void Start()
    {
        if (m_killed)
            return;
        CanvasGroup.alpha = 0f;
        LeanTween.alphaCanvas(CanvasGroup, 1f, FadeDuration);
    }

    public void Kill()
    {
        if (m_killed)
            return;
        m_killed = true;
        LeanTween.cancel(CanvasGroup.gameObject);
        LeanTween.alphaCanvas(CanvasGroup, 0f, FadeDuration);
        Destroy(gameObject, FadeDuration);
    }
}
