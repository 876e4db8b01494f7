// Stand-in for the FMOD sound engine's Unity integration: plays nothing, and remembers each event
// that was asked for and whether it is still playing.
using System;
using System.Collections.Generic;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        internal static readonly List<FMOD.Studio.EventState> s_events = new List<FMOD.Studio.EventState>();

        /// <summary>The paths of the events started so far, oldest first.</summary>
        public static List<string> Played { get; } = new List<string>();

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            var state = new FMOD.Studio.EventState { Path = path };
            s_events.Add(state);
            return new FMOD.Studio.EventInstance(state);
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
        public string Path;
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

        public string path
        {
            get { return m_state?.Path; }
        }

        public void setVolume(float volume)
        {
            if (m_state != null)
                m_state.Volume = volume;
        }

        public void start()
        {
            if (m_state == null)
                return;
            m_state.Playing = true;
            FMODUnity.RuntimeManager.Played.Add(m_state.Path);
        }

        public void stop(STOP_MODE mode)
        {
            if (m_state != null)
                m_state.Playing = false;
        }
    }
}
