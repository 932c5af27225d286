// Stand-in for the vendor library Pritaza: Tween, moves or scales an object over time on the frame loop, then calls back by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Pritaza
{
    public static class Tween
    {
        public class Options
        {
            public string ease_type;
        }

        // callback names a method on the tweened object's components; it gets callback_params.
        public class OnComplete
        {
            public string callback;
            public Hashtable callback_params;
        }

        private enum Kind { Move, Scale }

        private static TweenRunner runner;
        private static readonly Dictionary<(GameObject, Kind), int> running = new Dictionary<(GameObject, Kind), int>();
        private static int lastId;

        public static void ScaleTo(GameObject target, Vector3 scale, float time, Options options, OnComplete onComplete = null) =>
            Start(target, Kind.Scale, scale, time, options, onComplete);

        public static void MoveTo(GameObject target, Vector3 position, float time, Options options, OnComplete onComplete = null) =>
            Start(target, Kind.Move, position, time, options, onComplete);

        private static void Start(GameObject target, Kind kind, Vector3 to, float time, Options options, OnComplete onComplete)
        {
            if (!target)
            {
                return;
            }
            if (!runner)
            {
                var host = new GameObject("[Pritaza.Tween]");
                UnityEngine.Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<TweenRunner>();
                running.Clear();
            }
            // A new tween of the same kind on the same object replaces the running one.
            int id = ++lastId;
            running[(target, kind)] = id;
            runner.StartCoroutine(Run(id, target, kind, to, time, Ease(options?.ease_type), onComplete));
        }

        private static IEnumerator Run(int id, GameObject target, Kind kind, Vector3 to, float time, Func<float, float> ease, OnComplete onComplete)
        {
            var from = kind == Kind.Move ? target.transform.position : target.transform.localScale;
            float elapsed = 0f;
            while (true)
            {
                yield return null;
                if (!target || !running.TryGetValue((target, kind), out int current) || current != id)
                {
                    yield break;
                }
                elapsed += Time.deltaTime;
                float p = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
                float e = p >= 1f ? 1f : ease(p);
                var value = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
                if (kind == Kind.Move)
                {
                    target.transform.position = value;
                }
                else
                {
                    target.transform.localScale = value;
                }
                if (p >= 1f)
                {
                    break;
                }
            }
            running.Remove((target, kind));
            if (!string.IsNullOrEmpty(onComplete?.callback))
            {
                Send(target, onComplete.callback, onComplete.callback_params);
            }
        }

        // Like a message sent to the object: every component with a method of that name (no
        // parameter, or one taking the params) is called; no receiver is no error.
        private static void Send(GameObject target, string method, Hashtable args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var component in target.GetComponents<MonoBehaviour>())
            {
                for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo found = null;
                    foreach (var m in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                    {
                        var ps = m.GetParameters();
                        if (m.Name == method && (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Hashtable)))))
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        try
                        {
                            found.Invoke(component, found.GetParameters().Length == 0 ? null : new object[] { args });
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException);
                        }
                        break;
                    }
                }
            }
        }

        private static Func<float, float> Ease(string name)
        {
            switch (name)
            {
                case "easeInOutSine":
                    return p => (float)(0.5 - 0.5 * Math.Cos(Math.PI * p));
                case "easeOutBack":
                    // Overshoots the target a little before settling on it.
                    return p =>
                    {
                        const double s = 1.70158;
                        double q = p - 1.0;
                        return (float)(q * q * ((s + 1.0) * q + s) + 1.0);
                    };
                case "spring":
                    // Swings past the target and back with a decaying amplitude.
                    return p => (float)(1.0 - Math.Pow(1.0 - p, 2.2) * Math.Cos(p * Math.PI * 3.5));
                default:
                    return p => p;
            }
        }

        private sealed class TweenRunner : MonoBehaviour
        {
        }
    }
}
