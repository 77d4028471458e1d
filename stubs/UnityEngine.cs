// A plain stand-in for the Unity engine, the host of this script, which is not rebuilt here. It
// holds only the members that the project calls, behaving as Unity does, and Engine.Update, with
// which a host plays Unity's player loop one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        /// <summary>
        /// The platform the game runs on; the host that plays Unity's part may set it.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class GameObject
    {
        public string name;

        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Creates the component on this object, as Unity does when it loads a scene; its Start
        /// runs in the next frame.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            Engine.components.Add(component);
            return component;
        }
    }

    public class MonoBehaviour
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// Runs the method of that name at once up to its first yield.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            Engine.Coroutine coroutine = new Engine.Coroutine();
            coroutine.owner = this;
            coroutine.name = methodName;
            coroutine.routine = (IEnumerator)Engine.Find(GetType(), methodName).Invoke(this, null);
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
        }

        /// <summary>
        /// Stops every coroutine that was started under that name on this behaviour.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
        }
    }

    /// <summary>
    /// Unity's player loop, played by the host.
    /// </summary>
    public static class Engine
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public double resumeAt;
        }

        internal static readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Action> posted = new List<Action>();
        private static double time;

        /// <summary>
        /// Plays one frame of that length: advances the clock, calls Start on each component not
        /// started yet, runs the callbacks posted for this frame, then resumes the coroutines
        /// that are due.
        /// </summary>
        public static void Update(float seconds)
        {
            time += seconds;
            foreach (MonoBehaviour component in components.ToArray())
            {
                if (!component.started)
                {
                    component.started = true;
                    MethodInfo start = Find(component.GetType(), "Start");
                    if (start != null)
                        start.Invoke(component, null);
                }
            }
            List<Action> due = posted;
            posted = new List<Action>();
            foreach (Action callback in due)
                callback();
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && coroutine.resumeAt <= time)
                    Step(coroutine);
            }
        }

        /// <summary>
        /// Posts a callback for the next frame, as a native plug-in answers Unity later.
        /// </summary>
        internal static void Post(Action callback)
        {
            posted.Add(callback);
        }

        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext())
            {
                WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.resumeAt = time + (wait != null ? wait.seconds : 0);
            }
            else
                coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Finds a parameterless method by name, as Unity does: private ones of base classes too.
        /// </summary>
        internal static MethodInfo Find(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                    return method;
            }
            return null;
        }
    }
}
