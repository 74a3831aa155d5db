// Stand-in for Unity's player loop, Time, Application and Debug. FrameLoop.Run is the one entry
// the host calls: it runs frames as the Unity player does, with no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        class Script
        {
            public MonoBehaviour behaviour;
            public bool started;
        }

        class Pending
        {
            public MonoBehaviour behaviour;
            public string method;
            public float due;
        }

        class Routine
        {
            public MonoBehaviour behaviour;
            public IEnumerator steps;
        }

        static readonly List<Script> scripts = new List<Script>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Routine> routines = new List<Routine>();
        static float clock;

        /// <summary>Runs the given number of frames: Start where due, FixedUpdate, a physics step,
        /// Update, due Invoke calls, then coroutine steps.</summary>
        public static void Run(int frames)
        {
            for (int f = 0; f < frames; f++)
            {
                // Time.deltaTime here is always 1/targetFrameRate, or 1/60, while Unity measures
                // the real time each frame took.
                clock += Time.deltaTime;
                foreach (Script s in scripts.ToArray())
                {
                    if (!s.started && Live(s.behaviour))
                    {
                        s.started = true;
                        IEnumerator routine = Send(s.behaviour, "Start") as IEnumerator;
                        if (routine != null) StartRoutine(s.behaviour, routine);
                    }
                }
                // FixedUpdate and the physics step run once per frame here; Unity runs them on a
                // fixed timestep, zero or more times a frame.
                SendAll("FixedUpdate");
                Rigidbody2D.StepAll(Time.deltaTime);
                SendAll("Update");
                foreach (Pending p in invokes.ToArray())
                {
                    if (p.due <= clock && invokes.Remove(p)) Send(p.behaviour, p.method);
                }
                foreach (Routine r in routines.ToArray())
                {
                    Step(r);
                }
            }
        }

        /// <summary>Adds a new script to the loop and sends it Awake.</summary>
        internal static void Register(MonoBehaviour behaviour)
        {
            scripts.Add(new Script { behaviour = behaviour });
            Send(behaviour, "Awake");
        }

        internal static void Unregister(MonoBehaviour behaviour)
        {
            scripts.RemoveAll(s => s.behaviour == behaviour);
            invokes.RemoveAll(p => p.behaviour == behaviour);
            routines.RemoveAll(r => r.behaviour == behaviour);
        }

        internal static void AddInvoke(MonoBehaviour behaviour, string method, float delay)
        {
            invokes.Add(new Pending { behaviour = behaviour, method = method, due = clock + delay });
        }

        internal static void CancelInvoke(MonoBehaviour behaviour, string method)
        {
            invokes.RemoveAll(p => p.behaviour == behaviour && p.method == method);
        }

        static bool Live(MonoBehaviour b)
        {
            return b.enabled && b.gameObject.activeInHierarchy;
        }

        static void SendAll(string message)
        {
            foreach (Script s in scripts.ToArray())
            {
                if (s.started && Live(s.behaviour)) Send(s.behaviour, message);
            }
        }

        /// <summary>Calls the named method if the script has one; an exception is printed and the
        /// frame goes on.</summary>
        static object Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo m = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return null;
            try
            {
                return m.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        static void StartRoutine(MonoBehaviour behaviour, IEnumerator steps)
        {
            Routine r = new Routine { behaviour = behaviour, steps = steps };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            // Only CustomYieldInstruction waits are honoured. Anything else yielded, including
            // WaitForSeconds, resumes next frame, unlike Unity.
            CustomYieldInstruction wait = r.steps.Current as CustomYieldInstruction;
            if (wait != null && wait.keepWaiting) return;
            try
            {
                if (r.steps.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            routines.Remove(r);
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// This stub only prints the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
