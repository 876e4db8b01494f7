using UnityEngine;

/// <summary>
/// The black screen drawn over everything between scenes: it fades in to cover a change and out to
/// show the new screen, and blocks input while it covers.
/// </summary>
public class CanvasLoading : MonoBehaviour
{
    public static CanvasLoading Instance;

    public CanvasGroup Group;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
        Group.alpha = 0f;
        Group.blocksRaycasts = false;
    }

    public void Fade(float duration)
    {
        LeanTween.cancel(Group.gameObject);
        Group.blocksRaycasts = true;
        LeanTween.alphaCanvas(Group, 1f, duration);
    }

    public void UnFade(float duration = 0.2f)
    {
        LeanTween.cancel(Group.gameObject);
        LeanTween.alphaCanvas(Group, 0f, duration).setOnComplete(() => Group.blocksRaycasts = false);
    }

    public void SetBlack()
    {
        LeanTween.cancel(Group.gameObject);
        Group.alpha = 1f;
        Group.blocksRaycasts = true;
    }
}
