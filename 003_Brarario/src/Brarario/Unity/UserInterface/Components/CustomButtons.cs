/*
 * Extension helpers on UiBuilder make buttons preset with a style from the global style set and,
 * for the wide ones, a fixed 160 by 36 size; TextWithIcon pairs a 20 by 20 icon with a text that
 * keeps a fixed prefix.
 */
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using UnityEngine;

namespace Brarario.Unity.UserInterface.Components {
  public enum VerticalPosition {
    Top,
    Middle,
    Bottom,
  }

  public enum HorizontalPosition {
    Left,
    Center,
    Right,
  }

  /// <summary>
  /// The game's standard buttons.
  /// </summary>
  public static class CustomButtons {
    public static Btn NewBtnGeneral(this UiBuilder builder, string name, IUiElement parent = null) =>
      builder.NewBtn(name, parent).SetButtonStyle(builder.Style.Global.GeneralBtn);

    public static Btn NewBtnPrimaryWide(this UiBuilder builder, string name) =>
      builder.NewBtn(name).SetButtonStyle(builder.Style.Global.PrimaryBtn).SetSize(new Vector2(160, 36));

    public static Btn NewBtnGeneralWide(this UiBuilder builder, string name) =>
      builder.NewBtn(name).SetButtonStyle(builder.Style.Global.GeneralBtn).SetSize(new Vector2(160, 36));

    /// <summary>
    /// Only the text colour is replaced; size 15 and the Normal font style come from GeneralBtn.
    /// </summary>
    public static Btn NewBtnGeneralBig(this UiBuilder builder, string name) =>
      builder.NewBtn(name).SetButtonStyle(builder.Style.Global.GeneralBtn.ExtendText(builder.Style.Global.DefaultPanelTextColor));

    public static Btn NewBtnPrimaryBig(this UiBuilder builder, string name) =>
      builder.NewBtn(name).SetButtonStyle(builder.Style.Global.PrimaryBtn);

    /// <summary>
    /// This is not an extension method, so it is called as CustomButtons.NewReturnBtn(builder).
    /// </summary>
    public static Btn NewReturnBtn(UiBuilder builder) =>
      builder.NewBtnGeneralBig("Return").SetText(Tr.Return).SetIcon("Assets/Unity/UserInterface/General/Return.svg", new Vector2(16, 16));
  }

  /// <summary>
  /// An icon, then a fixed text and a suffix that changes.
  /// </summary>
  public class TextWithIcon : UiComponent {
    private readonly Txt m_text;
    private readonly string m_prefix;

    /// <summary>
    /// Created on the main canvas; callers place it elsewhere.
    /// </summary>
    public TextWithIcon(UiBuilder builder, string iconAssetPath, string prefix) : base("TextWithIcon", builder.MainCanvas) {
      m_prefix = prefix;
      new IconContainer("Icon", this).SetIcon(iconAssetPath).PutToLeftMiddleOf(this, new Vector2(20, 20));
      // The text starts 25 from the left, past the 20-wide icon.
      m_text = new Txt("Text", this).SetTextStyle(builder.Style.Global.Text).SetAlignment(TextAnchor.MiddleLeft).SetText(prefix).PutTo(this, Offset.Left(25));
    }

    public TextWithIcon SetSuffixText(string suffix) {
      // Replaces any earlier suffix; the prefix given to the constructor is kept.
      m_text.SetText(m_prefix + suffix);
      return this;
    }
  }
}
