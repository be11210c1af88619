// A plain stand-in for the Unity engine, which no registry serves: only the members that
// src/CollisonEventListener.cs, its tests and its example use. It is not the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component
    {
    }

    public class MonoBehaviour : Component
    {
    }

    public class Collision
    {
    }

    public class Collider
    {
    }

    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Adds a new component and, as the engine does, runs its Awake at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            components.Add(component);
            Call(component, "Awake", null);
            return component;
        }

        /// <summary>
        /// Calls the method of that name, private ones included, on each component of the object,
        /// passing value where the method takes one argument: how the engine delivers its messages.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToArray())
            {
                Call(component, methodName, value);
            }
        }

        private static void Call(Component component, string methodName, object value)
        {
            var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(component, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
    }

    public static class Debug
    {
        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }
}
