// Stand-in for Lean Touch: fingers read from Input.touches each frame, raising down, drag, tap, held, up and multi-drag events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition, LastScreenPosition, StartScreenPosition;
        public float Age;
        public bool Up;
        internal bool Held;
        public Vector2 DeltaScreenPosition => ScreenPosition - LastScreenPosition;
    }

    public class LeanTouch : MonoBehaviour
    {
        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        public static event Action<LeanFinger> OnFingerDown, OnFingerDrag, OnFingerUp, OnFingerTap, OnFingerHeldDown;
        public static event Action<Vector2> OnMultiDrag;
        public static float PinchScale = 1;
        /// <summary>A release within this many seconds and TapDistance pixels of the start is a tap.</summary>
        public static float TapThreshold = 0.5f, TapDistance = 10;
        /// <summary>Seconds a finger must stay within TapDistance of its start to be held down.</summary>
        public static float HeldThreshold = 1;

        static void Raise<T>(Action<T> e, T arg)
        {
            try { e?.Invoke(arg); }
            catch (Exception x) { Debug.LogException(x); }
        }

        void Update()
        {
            var touches = Input.touches;
            var born = new List<LeanFinger>();
            foreach (var f in Fingers)
            {
                f.LastScreenPosition = f.ScreenPosition;
                f.Age += Time.deltaTime;
            }
            foreach (var t in touches)
            {
                var f = Fingers.FirstOrDefault(x => x.Index == t.fingerId);
                if (f == null)
                {
                    f = new LeanFinger { Index = t.fingerId, StartScreenPosition = t.position, LastScreenPosition = t.position };
                    Fingers.Add(f);
                    born.Add(f);
                }
                f.ScreenPosition = t.position;
            }
            foreach (var f in Fingers) f.Up = !touches.Any(t => t.fingerId == f.Index);

            var down = Fingers.Where(f => !f.Up).ToList();
            float last = down.Count >= 2 ? Vector2.Distance(down[0].LastScreenPosition, down[1].LastScreenPosition) : 0;
            PinchScale = last > 0 ? Vector2.Distance(down[0].ScreenPosition, down[1].ScreenPosition) / last : 1;

            foreach (var f in Fingers.ToList())
            {
                bool still = Vector2.Distance(f.ScreenPosition, f.StartScreenPosition) <= TapDistance;
                if (born.Contains(f)) Raise(OnFingerDown, f);
                else if (!f.Up && f.DeltaScreenPosition != Vector2.zero) Raise(OnFingerDrag, f);
                if (!f.Up && !f.Held && still && f.Age >= HeldThreshold) { f.Held = true; Raise(OnFingerHeldDown, f); }
                if (f.Up)
                {
                    if (f.Age <= TapThreshold && still) Raise(OnFingerTap, f);
                    Raise(OnFingerUp, f);
                }
            }
            Fingers.RemoveAll(f => f.Up);

            var moved = down.Where(f => f.DeltaScreenPosition != Vector2.zero).ToList();
            if (moved.Count >= 2)
                Raise(OnMultiDrag, down.Aggregate(Vector2.zero, (s, f) => s + f.DeltaScreenPosition) / down.Count);
        }
    }
}
