// Stand-in for the Unity engine's coroutines and yield instructions, run on the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting
        {
            get { return false; }
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_end;

        public WaitForSecondsRealtime(float time)
        {
            m_end = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_end; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        static int s_yields;
        object m_wait;
        int m_waitFrame;
        float m_waitUntil;
        int m_yieldOrder;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        /// <summary>
        /// Timed waits resume after the others, by the time they end, then in the order they were
        /// yielded.
        /// </summary>
        internal (float end, int order) ResumeOrder
        {
            get { return m_wait is WaitForSeconds ? (m_waitUntil, m_yieldOrder) : (float.NegativeInfinity, 0); }
        }

        internal void Stop()
        {
            m_done = true;
        }

        bool Ready(Engine.Phase phase)
        {
            switch (m_wait)
            {
                case null:
                    return phase == Engine.Phase.Update && Engine.s_frame > m_waitFrame;
                case WaitForEndOfFrame _:
                    return phase == Engine.Phase.EndOfFrame;
                case WaitForSeconds _:
                    return phase == Engine.Phase.Update && Time.time >= m_waitUntil;
                case Coroutine other:
                    return other.m_done && phase == Engine.Phase.Update;
                case IEnumerator custom:
                    return phase == Engine.Phase.Update && !custom.MoveNext();
                default:
                    return phase == Engine.Phase.Update && Engine.s_frame > m_waitFrame;
            }
        }

        internal void Step(Engine.Phase phase)
        {
            if (m_done)
                return;
            if (!Object.Alive(m_owner))
            {
                m_done = true;
                return;
            }
            if (phase != Engine.Phase.Immediate && !Ready(phase))
                return;
            while (m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (m_done)
                    return;
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = yielded;
                m_waitFrame = Engine.s_frame;
                m_yieldOrder = ++s_yields;
                if (yielded is WaitForSeconds seconds)
                    m_waitUntil = Time.time + seconds.m_seconds;
                if (yielded is CustomYieldInstruction custom && !custom.keepWaiting)
                    m_wait = null;
                return;
            }
            m_done = true;
        }
    }
}
