// Stand-in for the MEC coroutine package: not the real library. A coroutine yields the game time at
// which it resumes; Engine.Frame steps the waiting ones.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public static class Timing
    {
        static readonly List<IEnumerator<float>> running = new List<IEnumerator<float>>();

        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            running.Add(coroutine);
            Advance(coroutine);
        }

        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        static void Advance(IEnumerator<float> coroutine)
        {
            if (!Engine.Safely(coroutine.MoveNext)) running.Remove(coroutine);
        }

        internal static void Step()
        {
            foreach (var coroutine in running.ToArray())
                if (Time.time >= coroutine.Current) Advance(coroutine);
        }
    }
}
