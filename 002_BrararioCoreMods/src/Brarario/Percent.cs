/*
 * Fixed-point percentages stored as an int of thousandths of a percent. Conversions to float,
 * Fix32 and whole percents divide by the raw constants, and Apply scales an int with rounding half
 * away from zero. The arithmetic operators act on raw values directly.
 */
using System;

namespace Brarario {
  /// <summary>
  /// A percentage kept as an integer with 1000 raw units per percent, so 100% is 100 000.
  /// </summary>
  public readonly struct Percent : IEquatable<Percent> {
    public const int RAW_PER_PERCENT = 1000;
    public const int RAW_100_PERCENT = 100 * RAW_PER_PERCENT;

    public readonly int RawValue;

    private Percent(int rawValue) {
      RawValue = rawValue;
    }

    public static Percent FromRaw(int raw) => new Percent(raw);

    /// <summary>
    /// 1.0f is 100%.
    /// </summary>
    public static Percent FromFloat(float ratio) => new Percent((int)Math.Round(ratio * RAW_100_PERCENT));

    public static Percent FromInt(int percent) => new Percent(percent * RAW_PER_PERCENT);

    public float ToFloat() => RawValue / (float)RAW_100_PERCENT;

    /// <summary>
    /// Widened to long so large raw values do not overflow. For example, 50% is 50000 × 65536 /
    /// 100000 = 32768, which is Fix32 0.5, and the division truncates toward zero.
    /// </summary>
    public Fix32 ToFix32() => Fix32.FromRaw((int)((long)RawValue * Fix32.ONE_RAW / RAW_100_PERCENT));

    /// <summary>
    /// For example, raw 12500 is 12.5, which rounds to 13.
    /// </summary>
    public int ToIntPercentRounded() => (int)Math.Round(RawValue / (double)RAW_PER_PERCENT, MidpointRounding.AwayFromZero);

    /// <summary>
    /// For example, 15% of 7 is 7 × 15000 / 100000 = 1.05, which rounds to 1. 50% of 5 is 2.5,
    /// which rounds to 3.
    /// </summary>
    public int Apply(int value) => (int)Math.Round((long)value * RawValue / (double)RAW_100_PERCENT, MidpointRounding.AwayFromZero);

    public string ToStringRounded() => ToIntPercentRounded() + "%";

    public static Percent operator -(Percent p) => new Percent(-p.RawValue);
    public static Percent operator +(Percent a, Percent b) => new Percent(a.RawValue + b.RawValue);
    public static Percent operator -(Percent a, Percent b) => new Percent(a.RawValue - b.RawValue);
    public static bool operator ==(Percent a, Percent b) => a.RawValue == b.RawValue;
    public static bool operator !=(Percent a, Percent b) => a.RawValue != b.RawValue;

    public bool Equals(Percent other) => RawValue == other.RawValue;
    public override bool Equals(object obj) => obj is Percent other && Equals(other);
    public override int GetHashCode() => RawValue;
    public override string ToString() => ToStringRounded();
  }
}
