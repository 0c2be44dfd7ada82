// Stand-in for the Unity engine's player loop, not the engine. Host: the example host calls Tick once a frame
// and Clear on a level load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();
        static readonly Dictionary<Collider, HashSet<Collider>> inTrigger = new Dictionary<Collider, HashSet<Collider>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double clock;

        /// <summary>Runs one frame in the engine's order; a behaviour is started before its first other call.</summary>
        public static void Tick(float deltaTime)
        {
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)clock;
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            // FixedUpdate runs exactly once per Tick here, whereas Unity runs it zero or more
            // times per frame, as fixed time steps come due.
            Each("FixedUpdate");
            Triggers();
            Each("Update");
            foreach (var r in routines.ToArray())
                if (r.wake <= Time.time + 1e-4f && routines.Remove(r))
                    Resume(r.routine);
            GUI.BeginFrame();
            Each("OnGUI");
            AudioSource.Mix();
            Input.EndFrame();
        }

        /// <summary>Destroys every object and its coroutines, as a level load does.</summary>
        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            inTrigger.Clear();
        }

        internal static void StartCoroutine(IEnumerator routine) => Resume(routine);

        static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static IEnumerable<Collider> Colliders()
        {
            foreach (GameObject o in objects)
                foreach (Component c in o.components)
                    if (c is Collider collider)
                        yield return collider;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
                foreach (Component c in o.components)
                    if (c is MonoBehaviour b)
                        found.Add(b);
            return found;
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && b.started)
                    Call(b, method, null);
        }

        internal static void Call(MonoBehaviour b, string method, object value)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        /// <summary>OnTriggerStay to a trigger's object for each collider overlapping it, OnTriggerExit once one stops.</summary>
        static void Triggers()
        {
            var colliders = new List<Collider>(Colliders());
            foreach (Collider trigger in colliders)
            {
                if (!trigger.isTrigger)
                    continue;
                if (!inTrigger.TryGetValue(trigger, out var inside))
                    inTrigger[trigger] = inside = new HashSet<Collider>();
                Bounds area = trigger.bounds;
                foreach (Collider other in colliders)
                {
                    if (other == trigger)
                        continue;
                    if (area.Intersects(other.bounds))
                    {
                        inside.Add(other);
                        // Only the trigger's own object is told, overlap is tested on world boxes,
                        // and no OnTriggerEnter is ever sent; Unity sends enter, stay and exit to
                        // both objects.
                        trigger.gameObject.SendMessage("OnTriggerStay", other);
                    }
                    else if (inside.Remove(other))
                        trigger.gameObject.SendMessage("OnTriggerExit", other);
                }
            }
        }
    }
}
