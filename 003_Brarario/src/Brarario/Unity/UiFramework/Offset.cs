/*
 * Offset holds four edge insets that the placement extensions turn into rect offsets; the static
 * helpers set one or two edges and leave the rest 0, and + sums two offsets edge by edge.
 */
namespace Brarario.Unity.UiFramework {
  /// <summary>
  /// Insets from the edges of the parent; a negative value reaches outside it.
  /// </summary>
  public readonly struct Offset {
    public readonly float LeftOffset;
    public readonly float RightOffset;
    public readonly float TopOffset;
    public readonly float BottomOffset;

    public Offset(float left, float right, float top, float bottom) {
      LeftOffset = left;
      RightOffset = right;
      TopOffset = top;
      BottomOffset = bottom;
    }

    public static Offset Left(float value) => new Offset(value, 0, 0, 0);
    public static Offset Right(float value) => new Offset(0, value, 0, 0);
    public static Offset Top(float value) => new Offset(0, 0, value, 0);
    public static Offset Bottom(float value) => new Offset(0, 0, 0, value);
    public static Offset LeftRight(float value) => new Offset(value, value, 0, 0);
    public static Offset TopBottom(float value) => new Offset(0, 0, value, value);
    public static Offset All(float value) => new Offset(value, value, value, value);
    /// <summary>
    /// Takes top before right, unlike the constructor's left, right, top, bottom order.
    /// </summary>
    public static Offset TopRight(float top, float right) => new Offset(0, right, top, 0);
    public static Offset BottomRight(float bottom, float right) => new Offset(0, right, 0, bottom);

    /// <summary>
    /// For example Offset.Left(15) + Offset.Right(50) gives left 15, right 50, top and bottom 0.
    /// </summary>
    public static Offset operator +(Offset a, Offset b) =>
      new Offset(a.LeftOffset + b.LeftOffset, a.RightOffset + b.RightOffset, a.TopOffset + b.TopOffset, a.BottomOffset + b.BottomOffset);
  }
}
