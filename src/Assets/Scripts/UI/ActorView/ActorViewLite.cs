/*
 * Plays sprite-frame animations on one renderer. SetState picks a looped animation by index, and
 * PlayAction starts a named one-shot, optionally reversed, that covers it. Update advances one
 * shared timer, ends the action once the timer reaches its Duration, and falls back to the state
 * from its first frame. Frames are picked by the elapsed fraction of an animation's duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.ActorView
{
    /// <summary>
    /// A light actor for small board objects (shields, boosts): a list of animations played once
    /// or looped on one sprite renderer, by name or by index. When an action ends, the last looped
    /// animation set as state shows again.
    /// </summary>
    public class ActorViewLite : MonoBehaviour, IActorView
    {
        [Serializable]
        public class Animation
        {
            public string Name;
            public Sprite[] Sprites = new Sprite[0];
            public float Duration = 0.5f;
        }

        public SpriteRenderer SpriteRenderer;
        public List<Animation> Animations = new List<Animation>();

        Animation m_state;
        Animation m_action;
        float m_time;
        bool m_reverse;

        public bool IsPlaying
        {
            get { return m_action != null; }
        }

        void Update()
        {
            Animation current = m_action ?? m_state;
            if (current == null)
                return;
            m_time += Time.deltaTime;
            if (m_action != null && m_time >= m_action.Duration)
            {
                EndAction();
                return;
            }
            // Only the state loops: the timer wraps by its Duration, while a state with zero
            // Duration is not wrapped and shows its last frame.
            if (m_action == null && current.Duration > 0f)
                m_time %= current.Duration;
            Show(current, m_time, m_action != null && m_reverse);
        }

        void Show(Animation animation, float time, bool reverse)
        {
            if (SpriteRenderer == null || animation.Sprites == null || animation.Sprites.Length == 0)
                return;
            float progress = animation.Duration > 0f ? Mathf.Clamp01(time / animation.Duration) : 1f;
            if (reverse)
                progress = 1f - progress;
            // With 4 sprites and Duration 0.5, time 0.3 gives progress 0.6 and frame 2; progress 1
            // would give 4, so the index is capped at the last sprite.
            int frame = Mathf.Min(animation.Sprites.Length - 1, Mathf.FloorToInt(progress * animation.Sprites.Length));
            SpriteRenderer.sprite = animation.Sprites[frame];
        }

        public void PlayAction(string name, bool reverse = false)
        {
            // An unknown name is ignored, and any running action keeps playing.
            Animation animation = Animations.Find(a => a.Name == name);
            if (animation == null)
                return;
            m_action = animation;
            m_reverse = reverse;
            m_time = 0f;
            Show(animation, 0f, reverse);
        }

        public void EndAction()
        {
            m_action = null;
            m_time = 0f;
            if (m_state != null)
                Show(m_state, 0f, false);
        }

        public void SetState(int index)
        {
            if (index < 0 || index >= Animations.Count)
                return;
            m_state = Animations[index];
            // During an action the new state is only stored; EndAction shows it.
            if (m_action == null)
            {
                m_time = 0f;
                Show(m_state, 0f, false);
            }
        }
    }
}
