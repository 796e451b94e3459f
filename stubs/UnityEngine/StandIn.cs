// Stand-in for the Unity engine: the engine's frame. This class is the stand-in's own and not part of
// the engine's API: the host calls StandIn.Frame once a frame, as the engine's player loop would run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        internal struct DueDestroy
        {
            public Object obj;
            public float time;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<DueDestroy> destroys = new List<DueDestroy>();
        internal static readonly List<ResourceRequest> pendingLoads = new List<ResourceRequest>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame of the given seconds: advances Time, runs Start, Update and coroutines,
        /// completes the loads asked for before this frame, then carries out the destroys now due.
        /// What the host did since the last frame counts as part of that frame, so its destroys
        /// are carried out first.
        /// </summary>
        public static void Frame(float seconds)
        {
            DestroyDue();
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.frameCount++;

            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
            {
                if (b.runs && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in list)
                if (b.runs && b.started)
                    Call(b, "Update");
            foreach (MonoBehaviour b in list)
                if (b.runs)
                    b.RunRoutines();

            ResourceRequest[] loads = pendingLoads.FindAll(r => r.frame < Time.frameCount).ToArray();
            pendingLoads.RemoveAll(r => r.frame < Time.frameCount);
            foreach (ResourceRequest r in loads)
                r.Complete();

            DestroyDue();
        }

        static void DestroyDue()
        {
            DueDestroy[] due = destroys.FindAll(d => d.time <= Time.time).ToArray();
            destroys.RemoveAll(d => d.time <= Time.time);
            foreach (DueDestroy d in due)
                Object.DestroyImmediate(d.obj);
        }

        /// <summary>
        /// Calls a method by name whatever its access, as the engine calls Awake, Update or a
        /// message; value is passed when the method takes a parameter. An exception is logged.
        /// </summary>
        internal static void Call(object target, string methodName, object value = null)
        {
            MethodInfo m = Find(target.GetType(), methodName);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException);
            }
        }

        static MethodInfo Find(Type type, string methodName)
        {
            MethodInfo found;
            if (sMethods.TryGetValue((type, methodName), out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length <= 1)
                        found = m;
            sMethods[(type, methodName)] = found;
            return found;
        }
    }
}
