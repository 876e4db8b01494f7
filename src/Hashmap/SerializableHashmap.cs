using System;
using System.Collections.Generic;

namespace Hashmap
{
    /// <summary>
    /// A map that a data file can hold: parallel key and value lists, looked up through a
    /// dictionary built on first use.
    /// </summary>
    [Serializable]
    public class SerializableHashmap<TKey, TValue>
    {
        public List<TKey> Keys = new List<TKey>();
        public List<TValue> Values = new List<TValue>();

        [NonSerialized]
        private Dictionary<TKey, TValue> m_lookup;

        private Dictionary<TKey, TValue> Lookup
        {
            get
            {
                if (m_lookup == null)
                {
                    m_lookup = new Dictionary<TKey, TValue>();
                    for (int i = 0; i < Keys.Count && i < Values.Count; i++)
                        m_lookup[Keys[i]] = Values[i];
                }
                return m_lookup;
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return Lookup.TryGetValue(key, out value);
        }

        public bool ContainsValue(TValue value)
        {
            return Lookup.ContainsValue(value);
        }
    }
}
