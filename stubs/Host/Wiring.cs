// Stand-in for what the Unity editor stores in a scene: the host's scene builders add the game's components
// and wire their serialized fields. A null field of GameObject or an engine component type gets a blank
// placeholder child named after the field (a Button with an Image and a child "Text", as Unity's default
// button); an empty list or array of such a type gets 5 placeholders (its capacity where the code gives one)
// named "1".."N" under a child named after the field; missing art (Sprite, Texture, AudioClip) is blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    public static class Wiring
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A new object named name (under parent, if any) holding T, with T's fields wired.</summary>
        public static T Object<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return Add<T>(go);
        }

        /// <summary>A view: an object named after its class holding it, fields wired.</summary>
        public static T View<T>(Transform parent = null) where T : Component { return Object<T>(typeof(T).Name, parent); }

        /// <summary>Adds T to go and wires its fields.</summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            T c = go.AddComponent<T>();
            Fill(c);
            return c;
        }

        /// <summary>A plain child object.</summary>
        public static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Gives every null inspector field of c a placeholder.</summary>
        public static void Fill(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object value = f.GetValue(c);
                    Type ft = f.FieldType;
                    if (IsWired(ft))
                    {
                        if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
                            f.SetValue(c, Placeholder(ft, f.Name, c.transform));
                        continue;
                    }
                    Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (element == null || !IsWired(element)) continue;
                    IList list = value as IList;
                    if (list != null && list.Count > 0) continue;
                    int capacity = list != null && !ft.IsArray ? (int)ft.GetProperty("Capacity").GetValue(list) : 0;
                    int count = capacity > 0 ? capacity : 5;
                    Transform holder = Child(c.transform, f.Name).transform;
                    IList items = ft.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < count; i++)
                    {
                        object item = Placeholder(element, (i + 1).ToString(), holder);
                        if (ft.IsArray) items[i] = item; else items.Add(item);
                    }
                    f.SetValue(c, items);
                }
        }

        // GameObject, the engine's components and missing art are wired; the game's own types are wired by hand.
        static bool IsWired(Type t)
        {
            return t == typeof(GameObject) || t.Assembly == typeof(GameObject).Assembly
                && (typeof(Component).IsAssignableFrom(t) || t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || t == typeof(AudioClip));
        }

        /// <summary>A blank object of that type named name under parent, or a blank asset for art.</summary>
        public static object Placeholder(Type type, string name, Transform parent)
        {
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                UnityEngine.Object art = typeof(Texture).IsAssignableFrom(type) ? new Texture2D(64, 64) : (UnityEngine.Object)Activator.CreateInstance(type);
                art.name = name;
                return art;
            }
            GameObject go = Child(parent, name);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform)) return go.AddComponent<RectTransform>();
            if (typeof(Button).IsAssignableFrom(type))
            {
                go.AddComponent<Image>();
                Child(go.transform, "Text").AddComponent<Text>();
            }
            return go.AddComponent(type);
        }
    }
}
