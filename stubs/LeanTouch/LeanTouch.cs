// Stand-in for the Lean Touch package: not the real library. One finger, put down, moved and
// lifted by the host (Down, Move, Up); the events are raised in the next frame, OnFingerSet every
// frame while the finger is held.
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;

        public Vector3 GetWorldPosition(float distance) =>
            Camera.main.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
    }

    public static class LeanTouch
    {
        public static event Action<LeanFinger> OnFingerDown, OnFingerUp, OnFingerSet;
        static LeanFinger finger;
        static bool pressed, lifted;

        public static void Down(float x, float y)
        {
            finger = new LeanFinger { ScreenPosition = new Vector2(x, y) };
            pressed = true;
        }

        public static void Move(float x, float y)
        {
            if (finger != null) finger.ScreenPosition = new Vector2(x, y);
        }

        public static void Up() => lifted = finger != null;

        internal static void Step()
        {
            if (finger == null) return;
            var held = finger;
            if (pressed) Engine.Safely(() => OnFingerDown?.Invoke(held));
            Engine.Safely(() => OnFingerSet?.Invoke(held));
            if (lifted)
            {
                finger = null;
                Engine.Safely(() => OnFingerUp?.Invoke(held));
            }
            pressed = lifted = false;
        }
    }
}
