/*
 * Float and int math helpers built on System.Math and plain comparisons.
 */
using System;

namespace Brarario {
  public static class BrararioMath {
    public static float Sin(float radians) => (float)Math.Sin(radians);

    /// <summary>
    /// When a equals b, or either one is NaN, b is returned.
    /// </summary>
    public static float Max(float a, float b) => a > b ? a : b;

    public static int Max(int a, int b) => a > b ? a : b;

    /// <summary>
    /// When a equals b, or either one is NaN, b is returned.
    /// </summary>
    public static float Min(float a, float b) => a < b ? a : b;

    public static int Min(int a, int b) => a < b ? a : b;

    /// <summary>
    /// The min test comes first, so if min exceeds max, a value below min gives min and a value
    /// above max gives max.
    /// </summary>
    public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);

    public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);

    /// <summary>
    /// Rounds half away from zero.
    /// </summary>
    public static int RoundToInt(this float value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

    /// <summary>
    /// Division rounded up, for non-negative numbers; e.g. 1001 / 1000 gives 2.
    /// </summary>
    public static int CeilDiv(int value, int divisor) => (value + divisor - 1) / divisor;
  }
}
