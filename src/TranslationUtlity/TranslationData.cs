using System;
using System.Collections.Generic;
using UnityEngine;

namespace TranslationUtlity
{
    /// <summary>
    /// The texts of each language by key, and the language in use; the first language is used when
    /// the one asked for has no texts, and gives a text that the language in use lacks.
    /// </summary>
    public class TranslationData : ScriptableObject
    {
        [Serializable]
        public class LanguageTexts
        {
            public string Code;
            public bool NeedConvertion;
            public Dictionary<string, string> Texts = new Dictionary<string, string>();
        }

        public List<LanguageTexts> Languages = new List<LanguageTexts>();

        private LanguageTexts m_current;

        private LanguageTexts Current
        {
            get { return m_current ?? Languages[0]; }
        }

        public void ChangeLangage(string code)
        {
            m_current = Languages.Find(l => l.Code == code) ?? Languages[0];
        }

        public bool NeedConvertion()
        {
            return Current.NeedConvertion;
        }

        /// <summary>
        /// With arguments, the text is a format and they fill it.
        /// </summary>
        public string GetTranslationFor(string key, params object[] args)
        {
            string text = Current.Texts.TryGetValue(key, out string found) || Languages[0].Texts.TryGetValue(key, out found) ? found : key;
            return args.Length > 0 ? string.Format(text, args) : text;
        }
    }
}
