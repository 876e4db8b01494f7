/*
 * Colours a leader flag with its class colour and picks a frame sprite by rarity. The colour comes
 * from MainGameplay if it exists, otherwise MainMenuScene, otherwise white. Hide and Show toggle
 * all three renderers together.
 */
using pelnerix.game;
using DG.Tweening;
using UnityEngine;

public class LeaderFlagView : MonoBehaviour
{
    public SpriteRenderer Frame;
    public SpriteRenderer BackgroundDark;
    public SpriteRenderer BackgroundLight;

    public Sprite[] FrameRarity;

    public void Initialize(HeroClass heroClass, LeaderRarity rarity)
    {
        Color color = Color.white;

        if (MainGameplay.Instance != null)
            color = MainGameplay.Instance.Datas.GetClassColor(heroClass);
        else if (MainMenuScene.Instance != null) color = MainMenuScene.Instance.Datas.GetClassColor(heroClass);

        BackgroundLight.color = color;
        BackgroundDark.color  = color;

        // A rarity past the end of FrameRarity keeps the frame's current sprite.
        if ((int) rarity < FrameRarity.Length) Frame.sprite = FrameRarity[(int) rarity];
    }

    public void Hide()
    {
        Frame.enabled           = false;
        BackgroundDark.enabled  = false;
        BackgroundLight.enabled = false;
    }

    public void Show()
    {
        Frame.enabled           = true;
        BackgroundDark.enabled  = true;
        BackgroundLight.enabled = true;
    }
}
