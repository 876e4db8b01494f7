/*
 * One scrolling credits entry: it drifts upward every frame at LineSpeed and is set up by one of
 * three Initialize overloads, for plain text, a dancing leader, or a custom sprite animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CreditLine : MonoBehaviour
{
    public Image Icon;
    public SpriteAnimation IconAnimation;
    public TMPro.TextMeshProUGUI TextComponent;
    public float LineSpeed;

    private Material m_leaderMaterial;

    private void Update()
    {
        // Movement is in local units per second, so with LineSpeed 100 the line rises 100 units
        // each second regardless of frame rate.
        transform.localPosition += new Vector3(0, LineSpeed * Time.deltaTime, 0);
    }

    internal void Initialize(string label)
    {
        // Text-only lines hide the icon entirely.
        Icon.gameObject.SetActive(false);
        TranslationBase.SetText(TextComponent, label);
        InitializeInternal();
    }

    internal void Initialize(string label, int leaderID)
    {
        Icon.gameObject.SetActive(true);

        if (leaderID == -1)
        {
            // -1 asks for a random leader id; the int overload of Random.Range excludes the upper
            // bound, giving 0 to 71.
            leaderID = UnityEngine.Random.Range(0, 72);
        }
        GameTools.SetLeaderImage(Icon, leaderID);
        IconAnimation.Sprites = GameTools.GetSpriteAnimFromLeaderType(leaderID, "Dance");
        IconAnimation.IsPlaying = true;
        TranslationBase.SetText(TextComponent, label);
        InitializeInternal(true);
    }

    internal void Initialize(string label, Sprite[] sprites)
    {
        Icon.gameObject.SetActive(true);
        // The first sprite is shown at once and also sets the icon's native size below.
        Icon.sprite = sprites[0];
        IconAnimation.Sprites = sprites;
        IconAnimation.IsPlaying = true;
        TranslationBase.SetText(TextComponent, label);
        InitializeInternal();
    }

    /// <summary>
    /// Keeps the Icon's material while one is set and, on a leader line whose Icon has none, puts
    /// the kept material back, then resizes the icon to its sprite.
    /// </summary>
    private void InitializeInternal(bool leader = false)
    {
        if (Icon.material != null)
        {
            m_leaderMaterial = Icon.material;
        }
        else if (leader)
        {
            Icon.material = m_leaderMaterial;
        }
        Icon.SetNativeSize();
    }
}
