// A stand-in for the host's frame loop, the part of Unity that calls Start and moves coroutines on.
// It is not a Unity API: the host program (the example, the tests) calls Step or RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal DateTime resumeAt;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal bool ready
        {
            get
            {
                WWW www = routine.Current as WWW;
                return www != null ? www.isDone : DateTime.Now >= resumeAt;
            }
        }
    }

    public static class PlayerLoop
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        internal static bool levelLoading;

        internal static void Start(Coroutine coroutine)
        {
            if (MoveNext(coroutine))
                running.Add(coroutine);
        }

        /// <summary>Moves the coroutine to its next yield; false once it ends or throws.</summary>
        static bool MoveNext(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeAt = DateTime.Now.AddSeconds(wait != null ? wait.seconds : 0);
            return true;
        }

        /// <summary>One frame: Start on each new MonoBehaviour, then each coroutine whose wait is
        /// over, then the level change, if one was asked for.</summary>
        public static void Step()
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                try
                {
                    behaviour.CallMethod("Start");
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
            }
            foreach (Coroutine coroutine in running.Where(c => c.ready).ToArray())
            {
                if (!MoveNext(coroutine))
                    running.Remove(coroutine);
            }
            if (levelLoading)
            {
                levelLoading = false;
                GameObject.scene.Clear();
                running.Clear();
            }
        }

        /// <summary>Steps about 60 frames a second until the condition holds (true) or the seconds
        /// run out (false).</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Step();
                Thread.Sleep(16);
            }
            return true;
        }
    }
}
