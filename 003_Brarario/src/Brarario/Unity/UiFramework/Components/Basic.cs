/*
 * Wraps Unity UI Image and Text components in chainable builders, where each setter returns the
 * component so calls can be strung together. Panel gives a colored or sprite background, Txt gives
 * styled text and reports its preferred size, and IconContainer shows a sprite. Tooltip joins a
 * Panel and a Txt into a hidden overlay that the target's pointer events show and hide. It
 * measures the Txt on each show to size itself around the current text.
 */
using Brarario.Localization;
using Brarario.Unity.UiFramework.Styles;
using Brarario.Unity.UserInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Brarario.Unity.UiFramework.Components {
  public class Panel : UiComponent {
    private readonly Image m_image;

    public Panel(string name, IUiElement parent) : base(name, parent) {
      m_image = GameObject.AddComponent<Image>();
      // Starts transparent, so a panel without SetBackground still takes up space but draws
      // nothing.
      m_image.color = Color.clear;
    }

    public Panel SetBackground(ColorRgba color) {
      m_image.color = color.ToColor();
      return this;
    }

    public Panel SetBackground(string spriteAssetPath) {
      m_image.sprite = spriteAssetPath;
      // White leaves the sprite's own colors untinted, because the Image color multiplies the
      // sprite.
      m_image.color = Color.white;
      return this;
    }

    public Panel SetBorderStyle(BorderStyle border) {
      // Each call adds another Outline component rather than replacing the one added before.
      GameObject.AddComponent<Outline>().Set(border);
      return this;
    }
  }

  /// <summary>
  /// A border drawn around a panel.
  /// </summary>
  internal class Outline : MonoBehaviour {
    public BorderStyle Border;

    public void Set(BorderStyle border) => Border = border;
  }

  public class Txt : UiComponent {
    private readonly Text m_text;

    public Txt(string name, IUiElement parent) : base(name, parent) {
      m_text = GameObject.AddComponent<Text>();
    }

    internal Text Text => m_text;

    internal string CurrentText => m_text.text;

    public Txt SetText(string text) {
      m_text.text = text;
      return this;
    }

    public Txt SetText(LocStrFormatted text) => SetText(text.Value);

    public Txt SetTextStyle(TextStyle style) {
      m_text.color = style.Color.ToColor();
      m_text.fontSize = style.FontSize;
      m_text.fontStyle = style.FontStyle;
      return this;
    }

    internal Txt SetColor(ColorRgba color) {
      m_text.color = color.ToColor();
      return this;
    }

    public Txt SetAlignment(TextAnchor alignment) {
      m_text.alignment = alignment;
      return this;
    }

    /// <summary>
    /// The text shrinks to fit its rectangle, up to maxSize.
    /// </summary>
    public Txt BestFitEnabled(int maxSize) {
      m_text.resizeTextForBestFit = true;
      m_text.resizeTextMaxSize = maxSize;
      return this;
    }

    public Txt EnableRichText() {
      m_text.supportRichText = true;
      return this;
    }

    public Txt SetLineSpacing(float spacing) {
      m_text.lineSpacing = spacing;
      return this;
    }

    /// <summary>
    /// The height the text needs when wrapped at the given width; Tooltip uses it to size its
    /// panel.
    /// </summary>
    public float GetPreferedHeight(float width) => m_text.GetPreferredHeight(width);

    internal float GetPreferedWidth() => m_text.preferredWidth;
  }

  public class IconContainer : UiComponent {
    private readonly Image m_image;

    public IconContainer(string name, IUiElement parent) : base(name, parent) {
      m_image = GameObject.AddComponent<Image>();
    }

    public IconContainer SetIcon(string assetPath, bool preserveAspect = false) {
      m_image.sprite = assetPath;
      m_image.preserveAspect = preserveAspect;
      return this;
    }

    public IconContainer SetIcon(string assetPath, ColorRgba color, bool preserveAspect = false) {
      // The color is set before delegating, so the plain overload leaves whatever color was set
      // earlier.
      m_image.color = color.ToColor();
      return SetIcon(assetPath, preserveAspect);
    }
  }

  /// <summary>
  /// A text shown over the screen while the pointer is over its target; nothing is shown while it
  /// has no text.
  /// </summary>
  public class Tooltip {
    private readonly Panel m_panel;
    private readonly Txt m_text;
    private readonly UiBuilder m_builder;

    public Tooltip(UiBuilder builder, UiComponent target) {
      m_builder = builder;
      m_panel = builder.NewPanel("Tooltip").SetBackground(builder.Style.Global.TooltipBg);
      // The 5-unit inset on each side matches the 10 that show adds to the panel's width and
      // height.
      m_text = builder.NewTxt("Text").SetTextStyle(builder.Style.Global.Text).PutTo(m_panel, Offset.All(5));
      // Hidden until the pointer enters the target.
      m_panel.GameObject.SetActive(false);
      target.Pointer.OnEnter += show;
      target.Pointer.OnExit += () => m_panel.GameObject.SetActive(false);
    }

    internal string Text => m_text.CurrentText;

    public Tooltip SetText(string text) {
      m_text.SetText(text);
      return this;
    }

    public Tooltip SetText(LocStrFormatted text) => SetText(text.Value);

    public Tooltip SetErrorTextStyle() {
      m_text.SetTextStyle(m_builder.Style.Global.Text.Extend(m_builder.Style.Global.DangerClr));
      return this;
    }

    private void show() {
      // With empty text the panel stays hidden, so a target whose tooltip has no text shows
      // nothing.
      if (Text.Length == 0) {
        return;
      }
      // Centers the panel on the main canvas, sized to the text's preferred width plus 10 and its
      // height when wrapped at 400 plus 10. For example, text 120 wide and 18 high gives a 130 by
      // 28 panel.
      m_panel.PutToCenterMiddleOf(m_builder.MainCanvas, new Vector2(m_text.GetPreferedWidth() + 10, m_text.GetPreferedHeight(400) + 10));
      m_panel.GameObject.SetActive(true);
      // As the last sibling it draws over the other children of its parent.
      m_panel.RectTransform.SetAsLastSibling();
    }
  }
}
