// The player's clicks, one a line: "call Type.Method [args]" calls that method on the live component
// of that type as a button wired to it would, an active one first ("Type#N" picks the N-th; a static method needs
// none; "Type.Field.Method" follows fields first, as "CanvasConfirmation.YesButton.onClick.Invoke";
// an argument of any enum is written "EnumType.Value");
// "wait SECONDS" runs the frames of that time.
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

        /// <summary>
        /// The target is a type (of the game or the engine), then the fields or properties to follow
        /// from its live component, then the method: "CanvasConfirmation.YesButton.onClick.Invoke".
        /// </summary>
        public static object Call(string target, string[] args)
        {
            string[] parts = target.Split('.');
            string typeName = parts[0];
            int index = 0;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(typeName.Substring(hash + 1)) - 1;
                typeName = typeName.Substring(0, hash);
            }

            Type type = new[] { typeof(StartScene).Assembly, typeof(Engine).Assembly }
                .SelectMany(a => a.GetTypes())
                .First(t => t.Name == typeName);
            object owner = null;
            for (int i = 1; i < parts.Length - 1; i++)
            {
                owner ??= Live(type, index, typeName);
                MemberInfo member = type.GetMember(parts[i], All).First();
                owner = member is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
                type = owner.GetType();
            }

            MethodInfo method = type.GetMethods(All)
                .First(m => m.Name == parts[parts.Length - 1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            if (!method.IsStatic)
            {
                owner ??= Live(type, index, typeName);
            }
            object result = method.Invoke(method.IsStatic ? null : owner, values);
            if (result is IEnumerator routine && owner is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
            return result;
        }

        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        static object Live(Type type, int index, string typeName)
        {
            return UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(index)
                ?? UnityEngine.Object.FindObjectsOfType(type, true).ElementAtOrDefault(index)
                ?? throw new InvalidOperationException("no " + typeName + " in the scene");
        }

        static object Convert(string value, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(Enum))
            {
                int dot = value.LastIndexOf('.');
                Type enumType = typeof(StartScene).Assembly.GetTypes().First(t => t.IsEnum && t.Name == value.Substring(0, dot));
                return Enum.Parse(enumType, value.Substring(dot + 1));
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
