// Stand-in for Unity's Input (touches only), Touch, TouchPhase and Screen. Touches are put in by the player program or a test.
using System;
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
        // Stand-in API: the touches seen from the next frame on, until replaced or cleared.
        public static void SetTouches(params Touch[] touches) => current = (Touch[])touches.Clone();
        public static void ClearTouches() => current = new Touch[0];
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
