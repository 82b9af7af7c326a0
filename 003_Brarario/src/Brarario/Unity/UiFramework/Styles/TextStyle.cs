/*
 * Immutable style values for text, borders, text fields and sliders; Extend derives a changed copy
 * of a TextStyle.
 */
using UnityEngine;

namespace Brarario.Unity.UiFramework.Styles {
  public readonly struct TextStyle {
    public readonly ColorRgba Color;
    public readonly int FontSize;
    public readonly FontStyle FontStyle;

    public TextStyle(ColorRgba color, int fontSize, FontStyle fontStyle = FontStyle.Normal) {
      Color = color;
      FontSize = fontSize;
      FontStyle = fontStyle;
    }

    /// <summary>
    /// Each null argument keeps the current value; the parameter order color, fontStyle, fontSize
    /// differs from the constructor's, so named arguments avoid mixing them up.
    /// </summary>
    public TextStyle Extend(ColorRgba? color = null, FontStyle? fontStyle = null, int? fontSize = null) =>
      new TextStyle(color ?? Color, fontSize ?? FontSize, fontStyle ?? FontStyle);
  }

  public readonly struct BorderStyle {
    public readonly ColorRgba Color;
    /// <summary>
    /// Border thickness; the DialogView highlights use 2.
    /// </summary>
    public readonly int Width;

    public BorderStyle(ColorRgba color, int width) {
      Color = color;
      Width = width;
    }
  }

  public readonly struct TxtFieldStyle {
    public readonly TextStyle Text;
    public readonly ColorRgba BackgroundClr;

    public TxtFieldStyle(TextStyle text, ColorRgba backgroundClr) {
      Text = text;
      BackgroundClr = backgroundClr;
    }
  }

  public readonly struct SliderStyle {
    public readonly ColorRgba BackgroundClr;
    public readonly ColorRgba FillClr;

    public SliderStyle(ColorRgba backgroundClr, ColorRgba fillClr) {
      BackgroundClr = backgroundClr;
      FillClr = fillClr;
    }
  }
}
