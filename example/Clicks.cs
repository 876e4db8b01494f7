// The player's clicks, one a line: "call Type.Method [args]" calls that method on the live component
// of that type as a button wired to it would ("Type#N" picks the N-th live one; a static method needs
// none); "wait SECONDS" runs the frames of that time.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class Clicks
    {
        public static void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait":
                    Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "call":
                    Call(words[1], words.Skip(2).ToArray());
                    Engine.Frame();
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        public static object Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            int index = 0;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(typeName.Substring(hash + 1)) - 1;
                typeName = typeName.Substring(0, hash);
            }

            Type type = typeof(StartScene).Assembly.GetTypes().First(t => t.Name == typeName || t.FullName == typeName);
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
                .First(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();

            object component = null;
            if (!method.IsStatic)
            {
                component = UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(index)
                    ?? throw new InvalidOperationException("no live " + typeName);
            }
            object result = method.Invoke(component, values);
            if (result is IEnumerator routine && component is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
            return result;
        }

        static object Convert(string value, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
