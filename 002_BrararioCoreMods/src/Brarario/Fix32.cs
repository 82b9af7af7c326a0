/*
 * Fixed-point arithmetic stored in a single int raw value. Conversions scale by ONE_RAW, and the
 * operators work on raw values. Multiplication and division widen to long before shifting back, so
 * the intermediate result keeps its fraction bits.
 */
using System;

namespace Brarario {
  /// <summary>
  /// Signed fixed-point number with 16 fractional bits, so simulation math is exact and the same on
  /// every machine.
  /// </summary>
  public readonly struct Fix32 : IEquatable<Fix32>, IComparable<Fix32> {
    public const int FRACTION_BITS = 16;
    /// <summary>
    /// ONE_RAW is 65536, the raw value of 1.0. The range is about ±32768, in steps of 1/65536.
    /// </summary>
    public const int ONE_RAW = 1 << FRACTION_BITS;

    public static readonly Fix32 Zero = default;

    public readonly int RawValue;

    private Fix32(int rawValue) {
      RawValue = rawValue;
    }

    public static Fix32 FromRaw(int raw) => new Fix32(raw);

    /// <summary>
    /// Whole numbers from -32768 to 32767 are exact. Larger ones lose their high bits in the shift.
    /// </summary>
    public static Fix32 FromInt(int value) => new Fix32(value << FRACTION_BITS);

    /// <summary>
    /// Rounds to the nearest raw unit. Math.Round's default breaks ties to the even value.
    /// </summary>
    public static Fix32 FromDouble(double value) => new Fix32((int)Math.Round(value * ONE_RAW));

    public float ToFloat() => RawValue / (float)ONE_RAW;

    public double ToDouble() => RawValue / (double)ONE_RAW;

    /// <summary>
    /// Rounds half away from zero.
    /// </summary>
    public int ToIntRounded() => RawValue >= 0
      ? (RawValue + ONE_RAW / 2) >> FRACTION_BITS
      : -((-RawValue + ONE_RAW / 2) >> FRACTION_BITS);

    /// <summary>
    /// Math.Abs throws OverflowException for int.MinValue as the raw value.
    /// </summary>
    public Fix32 Abs() => new Fix32(Math.Abs(RawValue));

    public static explicit operator Fix32(int value) => FromInt(value);

    public static Fix32 operator +(Fix32 a, Fix32 b) => new Fix32(a.RawValue + b.RawValue);
    public static Fix32 operator -(Fix32 a, Fix32 b) => new Fix32(a.RawValue - b.RawValue);
    public static Fix32 operator -(Fix32 a) => new Fix32(-a.RawValue);
    /// <summary>
    /// For example, 1.5 × 2: 98304 × 131072 = 12884901888, and shifting right by 16 gives 196608,
    /// which is 3.0. The shift floors, so negative products round toward minus infinity.
    /// </summary>
    public static Fix32 operator *(Fix32 a, Fix32 b) => new Fix32((int)(((long)a.RawValue * b.RawValue) >> FRACTION_BITS));
    /// <summary>
    /// No shift is needed because b is a whole number, but the raw product can overflow int.
    /// </summary>
    public static Fix32 operator *(Fix32 a, int b) => new Fix32(a.RawValue * b);
    /// <summary>
    /// The dividend is shifted up first so the quotient keeps 16 fraction bits. Long division
    /// truncates toward zero, and a zero divisor throws DivideByZeroException.
    /// </summary>
    public static Fix32 operator /(Fix32 a, Fix32 b) => new Fix32((int)(((long)a.RawValue << FRACTION_BITS) / b.RawValue));
    public static Fix32 operator /(Fix32 a, int b) => new Fix32(a.RawValue / b);
    public static bool operator <(Fix32 a, Fix32 b) => a.RawValue < b.RawValue;
    public static bool operator >(Fix32 a, Fix32 b) => a.RawValue > b.RawValue;
    public static bool operator <=(Fix32 a, Fix32 b) => a.RawValue <= b.RawValue;
    public static bool operator >=(Fix32 a, Fix32 b) => a.RawValue >= b.RawValue;
    public static bool operator ==(Fix32 a, Fix32 b) => a.RawValue == b.RawValue;
    public static bool operator !=(Fix32 a, Fix32 b) => a.RawValue != b.RawValue;

    public bool Equals(Fix32 other) => RawValue == other.RawValue;
    public override bool Equals(object obj) => obj is Fix32 other && Equals(other);
    public override int GetHashCode() => RawValue;
    public int CompareTo(Fix32 other) => RawValue.CompareTo(other.RawValue);
    /// <summary>
    /// Prints at most three decimals in the invariant culture, for example 1.5 as "1.5".
    /// </summary>
    public override string ToString() => ToDouble().ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
  }
}
