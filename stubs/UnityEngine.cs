// Stand-in for UnityEngine: the math the mods call.
using System;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

    // Turns a toward b in the xy-plane, where the game's vectors lie.
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        double from = Math.Atan2(a.y, a.x), angle = from + Math.IEEERemainder(Math.Atan2(b.y, b.x) - from, 2 * Math.PI) * t;
        double length = Math.Sqrt(a.x * a.x + a.y * a.y) * (1 - t) + Math.Sqrt(b.x * b.x + b.y * b.y) * t;
        return new((float)(Math.Cos(angle) * length), (float)(Math.Sin(angle) * length), a.z + (b.z - a.z) * t);
    }
}

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Sign(float f) => f >= 0f ? 1f : -1f;
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(params float[] values) => values.Max();
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

    public static Color white => new(1f, 1f, 1f);
    public static Color black => new(0f, 0f, 0f);

    /// <summary>
    /// Unlike Unity's Color.Lerp, this does not clamp t to 0..1 and does not blend alpha; the
    /// result's alpha is always 1.
    /// </summary>
    public static Color Lerp(Color a, Color b, float t) => new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t);

    public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
    {
        V = Math.Max(rgb.r, Math.Max(rgb.g, rgb.b));
        float range = V - Math.Min(rgb.r, Math.Min(rgb.g, rgb.b));
        S = V == 0f ? 0f : range / V;
        H = range == 0f ? 0f : V == rgb.r ? (rgb.g - rgb.b) / range : V == rgb.g ? 2f + (rgb.b - rgb.r) / range : 4f + (rgb.r - rgb.g) / range;
        H = (H / 6f + 1f) % 1f;
    }

    public static Color HSVToRGB(float H, float S, float V)
    {
        float Channel(float n)
        {
            float k = (n + H * 6f) % 6f;
            return V - V * S * Math.Max(0f, Math.Min(k, Math.Min(4f - k, 1f)));
        }
        return new(Channel(5f), Channel(3f), Channel(1f));
    }
}

public static class Random
{
    static readonly System.Random random = new();

    /// <summary>
    /// Returns values from 0 up to but never 1; Unity's Random.value can also return 1.
    /// </summary>
    public static float value => (float)random.NextDouble();
}
