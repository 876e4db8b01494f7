// Stand-in for the FMOD sound engine's Unity integration: plays nothing, and remembers whether each
// event is still playing.
using System;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(new FMOD.Studio.EventState());
        }
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    internal sealed class EventState
    {
        public bool Playing;
        public float Volume = 1f;
    }

    public struct EventInstance
    {
        readonly EventState m_state;

        internal EventInstance(EventState state)
        {
            m_state = state;
        }

        public bool isPlaying
        {
            get { return m_state != null && m_state.Playing; }
        }

        public void setVolume(float volume)
        {
            if (m_state != null)
                m_state.Volume = volume;
        }

        public void start()
        {
            if (m_state != null)
                m_state.Playing = true;
        }

        /// <summary>
        /// The mode is ignored and playing ends at once, where FMOD with ALLOWFADEOUT lets the
        /// event fade out first.
        /// </summary>
        public void stop(STOP_MODE mode)
        {
            if (m_state != null)
                m_state.Playing = false;
        }
    }
}
