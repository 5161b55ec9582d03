// Stand-in for Unity's Input (one finger as touch 0 and mouse button 0, keys), fed by the host between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Canceled, but no touch ever takes that phase in this stub.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Unity's KeyCode lists every key, while this stub defines only Escape, with the same value 27
    /// that Unity gives it.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        enum Kind { Begin, Move, End }

        static readonly List<KeyValuePair<Kind, Vector2>> queue = new List<KeyValuePair<Kind, Vector2>>();
        static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool touching, down, up;
        static TouchPhase phase;
        static Vector2 pos;

        // ---- host side ----
        public static void TouchBegin(Vector2 screenPos) { queue.Add(new KeyValuePair<Kind, Vector2>(Kind.Begin, screenPos)); }
        public static void TouchMove(Vector2 screenPos)
        {
            if (queue.Count > 0 && queue[queue.Count - 1].Key == Kind.Move) queue.RemoveAt(queue.Count - 1);
            queue.Add(new KeyValuePair<Kind, Vector2>(Kind.Move, screenPos));
        }
        public static void TouchEnd() { queue.Add(new KeyValuePair<Kind, Vector2>(Kind.End, pos)); }
        public static void PressKey(KeyCode key) { keysQueued.Add(key); }

        internal static void Clear()
        {
            queue.Clear();
            keysQueued.Clear();
            keysDown.Clear();
            touching = down = up = false;
            pos = Vector2.zero;
        }

        // Takes one queued finger event per frame; a held finger is Stationary on frames without one.
        internal static void NextFrame()
        {
            down = up = false;
            keysDown.Clear();
            keysDown.UnionWith(keysQueued);
            keysQueued.Clear();
            if (touching && phase == TouchPhase.Ended) touching = false;
            else if (touching) phase = TouchPhase.Stationary;
            if (queue.Count == 0) return;
            var ev = queue[0];
            queue.RemoveAt(0);
            switch (ev.Key)
            {
                case Kind.Begin:
                    touching = true;
                    down = true;
                    phase = TouchPhase.Began;
                    pos = ev.Value;
                    break;
                case Kind.Move:
                    if (!touching) { touching = true; down = true; phase = TouchPhase.Began; pos = ev.Value; break; }
                    pos = ev.Value;
                    phase = TouchPhase.Moved;
                    break;
                case Kind.End:
                    if (!touching) break;
                    up = true;
                    phase = TouchPhase.Ended;
                    break;
            }
        }

        // ---- game side ----
        public static int touchCount { get { return touching ? 1 : 0; } }
        public static Touch[] touches { get { return touching ? new[] { GetTouch(0) } : new Touch[0]; } }

        public static Touch GetTouch(int index)
        {
            if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = pos, phase = phase };
        }

        public static Vector3 mousePosition { get { return new Vector3(pos.x, pos.y, 0f); } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }
}
