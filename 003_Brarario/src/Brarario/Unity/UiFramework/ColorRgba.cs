/*
 * Packs a color into one uint, with red in the top byte and alpha in the lowest, and turns it into
 * Unity's float Color when needed. Every public way in from an integer makes an opaque color.
 */
using UnityEngine;

namespace Brarario.Unity.UiFramework {
  /// <summary>
  /// A color packed as 0xRRGGBBAA; integer literals are 0xRRGGBB and opaque.
  /// </summary>
  public readonly struct ColorRgba {
    public static readonly ColorRgba White = new ColorRgba(0xFFFFFF);
    public static readonly ColorRgba Black = new ColorRgba(0x000000);

    public readonly uint Rgba;

    /// <summary>
    /// Shifts the 24-bit value up one byte and sets alpha to 0xFF, so 0x123456 becomes 0x123456FF.
    /// </summary>
    public ColorRgba(int rgb) : this(((uint)rgb << 8) | 0xFF) { }

    private ColorRgba(uint rgba) {
      Rgba = rgba;
    }

    public int A => (int)(Rgba & 0xFF);

    /// <summary>
    /// Only the low byte of alpha is kept, so 300 becomes 44.
    /// </summary>
    public ColorRgba SetA(int alpha) => new ColorRgba((Rgba & 0xFFFFFF00) | (uint)(alpha & 0xFF));

    public Color ToColor() => new Color((Rgba >> 24) / 255f, ((Rgba >> 16) & 0xFF) / 255f, ((Rgba >> 8) & 0xFF) / 255f, A / 255f);

    public static explicit operator ColorRgba(int rgb) => new ColorRgba(rgb);

    public static explicit operator ColorRgba(uint rgb) => new ColorRgba((int)rgb);

    public override string ToString() => $"#{Rgba:X8}";
  }
}
