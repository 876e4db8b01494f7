using UnityEngine;

namespace Assets.Scripts.Gameplay.Data.BoardItems
{
    /// <summary>
    /// A floor button: a group standing on it holds it down. Pressing and releasing it tell the
    /// fight, whose door opens while a button is held.
    /// </summary>
    public class ButtonBoardItem : BaseBoardItem
    {
        public SpriteRenderer SpriteRenderer;
        public Sprite SpriteUp;
        public Sprite SpriteDown;

        bool m_pressed;

        public override void OnEnter(HeroGroupView group)
        {
            SetPressed(true);
        }

        public override void OnExit(HeroGroupView group)
        {
            SetPressed(false);
        }

        void SetPressed(bool pressed)
        {
            if (m_pressed == pressed)
                return;
            m_pressed = pressed;
            if (SpriteRenderer != null)
                SpriteRenderer.sprite = pressed ? SpriteDown : SpriteUp;
            SoundsManager.PlaySound(pressed ? "event:/SFX/Player/player_gen/SFX_gen_Button_press_01" : "event:/SFX/Player/player_gen/SFX_gen_Button_release_01");
            SendGameplayEvent(new ButtonStateGameplayEvent(pressed));
        }
    }
}
