using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame-by-frame animation of the SpriteRenderer or Image on the same object, at FrameRate frames
/// per second. A non-looping animation stops on its last frame and clears IsPlaying.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public Sprite[] Sprites;
    public float FrameRate = 12f;
    public bool Loop = true;
    public bool IsPlaying = true;
    public bool IgnoreTimeScale;

    private int m_currentFrame;
    private float m_timer;
    private bool m_reverse;
    private SpriteRenderer m_spriteRenderer;
    private Image m_image;

    void Update()
    {
        if (!IsPlaying)
            return;
        if (Sprites == null || Sprites.Length == 0)
        {
            // Nothing to show: a one-shot animation is over at once.
            if (!Loop || m_reverse)
                IsPlaying = false;
            return;
        }

        m_timer += IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float frameDuration = 1f / FrameRate;
        while (IsPlaying && m_timer >= frameDuration)
        {
            m_timer -= frameDuration;
            NextFrame();
        }
    }

    private void NextFrame()
    {
        int next = Mathf.Min(m_currentFrame, Sprites.Length - 1) + (m_reverse ? -1 : 1);
        if (next >= Sprites.Length || next < 0)
        {
            if (Loop && !m_reverse)
            {
                next = 0;
            }
            else
            {
                IsPlaying = false;
                m_reverse = false;
                return;
            }
        }
        SetSprite(next);
    }

    public void SetSprite(int index)
    {
        m_currentFrame = index;
        m_timer = 0f;
        if (Sprites == null || index < 0 || index >= Sprites.Length)
            return;
        if (m_spriteRenderer == null && m_image == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            m_image = GetComponent<Image>();
        }
        if (m_spriteRenderer != null)
            m_spriteRenderer.sprite = Sprites[index];
        if (m_image != null)
            m_image.sprite = Sprites[index];
    }

    /// <summary>
    /// Plays from the first frame to the last, then stops there.
    /// </summary>
    public void PlayOnce()
    {
        Loop = false;
        m_reverse = false;
        SetSprite(0);
        IsPlaying = true;
    }

    /// <summary>
    /// Plays backwards from the current frame to the first, then stops there.
    /// </summary>
    public void ReverseAnim()
    {
        m_reverse = true;
        m_timer = 0f;
        IsPlaying = true;
    }
}
