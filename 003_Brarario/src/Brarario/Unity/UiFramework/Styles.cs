/*
 * Plain value types describe where container items sit and how icons and buttons look; a null
 * field in BtnStyle means no value was given for that part.
 */
using Brarario.Unity.UiFramework.Styles;

namespace Brarario.Unity.UiFramework {
  /// <summary>
  /// Where an item sits across a stack container's stacking direction, as AppendTo passes it.
  /// </summary>
  public enum ContainerPosition {
    LeftOrTop,
    MiddleOrCenter,
    RightOrBottom,
  }

  public readonly struct IconStyle {
    public readonly string AssetPath;
    public readonly ColorRgba? Color;

    public IconStyle(string assetPath, ColorRgba? color) {
      AssetPath = assetPath;
      Color = color;
    }
  }

  /// <summary>
  /// How a button looks: its text, border, background and the tints for its states.
  /// </summary>
  public readonly struct BtnStyle {
    public readonly TextStyle? Text;
    public readonly BorderStyle? Border;
    public readonly ColorRgba? BackgroundClr;
    public readonly ColorRgba? NormalMaskClr;
    public readonly ColorRgba? HoveredMaskClr;
    public readonly ColorRgba? PressedMaskClr;

    public BtnStyle(TextStyle? text = null, BorderStyle? border = null, ColorRgba? backgroundClr = null,
      ColorRgba? normalMaskClr = null, ColorRgba? hoveredMaskClr = null, ColorRgba? pressedMaskClr = null) {
      Text = text;
      Border = border;
      BackgroundClr = backgroundClr;
      NormalMaskClr = normalMaskClr;
      HoveredMaskClr = hoveredMaskClr;
      PressedMaskClr = pressedMaskClr;
    }

    /// <summary>
    /// Only the text colour changes: with no text style a size 14 Normal one is made first,
    /// otherwise size and font style stay, e.g. GeneralBtn keeps size 15.
    /// </summary>
    public BtnStyle ExtendText(ColorRgba color) =>
      new BtnStyle((Text ?? new TextStyle(color, 14)).Extend(color), Border, BackgroundClr, NormalMaskClr, HoveredMaskClr, PressedMaskClr);
  }
}
