// Stand-in for Unity's Mathf: the float helpers the game calls, on top of System.Math.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float radians) => (float)Math.Sin(radians);
        public static float Cos(float radians) => (float)Math.Cos(radians);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);

        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        /// <summary>To the nearest whole number; a half goes to the even one.</summary>
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        /// <summary>1 for zero and up, -1 below zero.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Clamp01(float f) => f < 0f ? 0f : f > 1f ? 1f : f;

        /// <summary>From a (t = 0) to b (t = 1); t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>Goes up from 0 to length and back down as t grows, again and again.</summary>
        public static float PingPong(float t, float length)
        {
            float period = 2f * length;
            float phase = t - (float)Math.Floor(t / period) * period;
            return length - Math.Abs(phase - length);
        }
    }
}
