// Stand-in for the Unity player loop (not the engine): Awake, Start, Update and coroutines, frame by
// frame, until Application.Quit(). Tests step the frames themselves through PlayerLoop.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done;

        public bool isDone
        {
            get { return done(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        float resumeAt;
        AsyncOperation waitFor;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return waitFor != null ? waitFor.isDone : Time.time >= resumeAt; }
        }

        // Runs to the next yield; false once the coroutine has ended (an exception is logged and ends it).
        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            // A yielded Coroutine lets its caller resume next frame here, whereas Unity waits
            // until that coroutine has ended.
            waitFor = routine.Current as AsyncOperation;
            var wait = routine.Current as WaitForSeconds;
            resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Unloads the scene: a fresh player, as at the start of the process.
        public static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Time.time = 0;
            Application.bQuit = false;
        }

        // One frame, deltaTime seconds after the last; false once Application.Quit() has been called.
        public static bool Frame(float deltaTime)
        {
            Time.time += deltaTime;
            var frame = behaviours.ToArray();
            foreach (var b in frame)
            {
                if (!b.bAwoken && b.gameObject.activeInHierarchy)
                {
                    b.bAwoken = true;
                    b.Call("Awake");
                }
            }
            foreach (var b in frame)
            {
                if (b.bAwoken && !b.bStarted && b.isActiveAndEnabled)
                {
                    b.bStarted = true;
                    b.Call("Start");
                }
            }
            foreach (var b in frame)
            {
                if (b.bStarted && b.isActiveAndEnabled)
                    b.Call("Update");
            }
            foreach (var co in coroutines.ToArray())
            {
                if (co.Ready && !co.Step())
                    coroutines.Remove(co);
            }
            return !Application.bQuit;
        }

        public static void Run()
        {
            var clock = Stopwatch.StartNew();
            float last = 0;
            bool running = true;
            while (running)
            {
                Thread.Sleep(15);
                float now = (float)clock.Elapsed.TotalSeconds;
                running = Frame(now - last);
                last = now;
            }
        }
    }
}
