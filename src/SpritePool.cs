/*
 * Puts one sprite from Sprites on whichever of SpriteRenderer and Image are assigned, chosen at
 * random (also on Awake when OnAwake is set) or by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpritePool : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    public Image Image;

    public bool    OnAwake;
    public Sprite[] Sprites;

    void Awake()
    {
        if (OnAwake) SetRandomSprite();
    }

    public void SetRandomSprite()
    {
        SetSprite(Sprites[UnityEngine.Random.Range(0, Sprites.Length)]);
    }

    public void SetSpriteByIndex(int index)
    {
        // The index wraps around, so 5 with three sprites picks index 2.
        SetSprite(Sprites[index % Sprites.Length]);
    }

    private void SetSprite(Sprite sprite)
    {
        if (SpriteRenderer != null) SpriteRenderer.sprite = sprite;
        if (Image          != null) Image.sprite          = sprite;
    }
}
