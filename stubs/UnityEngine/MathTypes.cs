// Stand-in for Unity's Color, Color32, Mathf, Random and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        /// <summary>
        /// Compares each channel exactly; Unity's Color equality counts two colours as equal when
        /// they differ only by a tiny amount.
        /// </summary>
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
        public static float DeltaAngle(float current, float target)
        {
            float d = (target - current) % 360f;
            // The result lies in [-180, 180]: current 180 and target 0 give -180 here, where Unity
            // gives 180, since it wraps the difference into [0, 360) before taking 360 off values
            // over 180.
            if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
            return d;
        }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so each run gives the same numbers until seed is set; Unity picks a fresh
        /// seed at startup.
        /// </summary>
        static System.Random rng = new System.Random(0);
        public static int seed { set { rng = new System.Random(value); } }
        /// <summary>
        /// NextDouble never returns 1, so value and the float Range never reach their maximum here;
        /// Unity's are inclusive.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    [Serializable]
    public class Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public List<Keyframe> keys = new List<Keyframe>();
        public AnimationCurve() { }
        /// <summary>
        /// Keys stay in the order given, and Evaluate expects them sorted by time; Unity keeps a
        /// curve's keys sorted.
        /// </summary>
        public AnimationCurve(params Keyframe[] keys) { this.keys.AddRange(keys); }

        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Count; i++)
            {
                var a = keys[i - 1]; var b = keys[i];
                if (time <= b.time)
                {
                    float t = (time - a.time) / (b.time - a.time);
                    // Smoothstep between neighbouring keys, so t = 0.25 becomes 0.15625; this
                    // matches Unity only for flat tangents, as Keyframe(time, value) gives there,
                    // since Unity uses each key's tangents.
                    t = t * t * (3f - 2f * t);
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[keys.Count - 1].value;
        }
    }
}
