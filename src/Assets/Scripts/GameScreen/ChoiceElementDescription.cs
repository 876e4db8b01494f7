using UnityEngine;

namespace Assets.Scripts.GameScreen
{
    /// <summary>
    /// What one element of an event button shows: a text and up to two sprites, their scales and a
    /// vertical offset.
    /// </summary>
    public class ChoiceElementDescription
    {
        public string Text;
        public Sprite Sprite0;
        public Sprite Sprite1;
        public float Sprite0Scale = 1f;
        public float Sprite1Scale = 1f;
        public float YOffset;

        public ChoiceElementDescription(string text, Sprite sprite0 = null, Sprite sprite1 = null)
        {
            Text = text;
            Sprite0 = sprite0;
            Sprite1 = sprite1;
        }
    }
}
