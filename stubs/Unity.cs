// Stand-in for Unity (UnityEngine): the vector, colour, maths, random and MonoBehaviour members the mod calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Here both Equals and == compare the floats exactly. Unity's == on Vector2 also counts
    /// vectors within a tiny distance as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new(0f, 0f);
        public static Vector2 up => new(0f, 1f);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static Vector2 Perpendicular(Vector2 inDirection) => new(-inDirection.y, inDirection.x);
        public override string ToString() => $"({x}, {y})";
    }

    public record struct Color(float r, float g, float b, float a = 1f)
    {
        public static Color blue => new(0f, 0f, 1f);
        public static Color green => new(0f, 1f, 0f);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
        {
            float max = Math.Max(rgb.r, Math.Max(rgb.g, rgb.b)), delta = max - Math.Min(rgb.r, Math.Min(rgb.g, rgb.b));
            V = max;
            S = max > 0f ? delta / max : 0f;
            if (delta <= 0f) H = 0f;
            else if (max == rgb.r) H = ((rgb.g - rgb.b) / delta + 6f) % 6f / 6f;
            else if (max == rgb.g) H = ((rgb.b - rgb.r) / delta + 2f) / 6f;
            else H = ((rgb.r - rgb.g) / delta + 4f) / 6f;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        /// <summary>
        /// NextDouble never reaches 1, whereas Unity's Random.value can return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class MonoBehaviour
    {
    }
}
