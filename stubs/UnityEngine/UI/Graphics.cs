// Stand-in for Unity's UI graphics (Graphic, Image, Text): they keep their settings; Text also
// estimates its preferred size from the font size, since nothing is rendered.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public abstract class Graphic : UIBehaviour {
    public Color color { get; set; } = Color.white;

    public bool raycastTarget { get; set; } = true;

    public RectTransform rectTransform => gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
  }

  public abstract class MaskableGraphic : Graphic { }

  public class Image : MaskableGraphic {
    /// <summary>
    /// The asset path of the sprite shown.
    /// </summary>
    public string sprite { get; set; }

    public bool preserveAspect { get; set; }
  }

  public class Text : MaskableGraphic {
    private string m_text = "";

    public string text {
      get => m_text;
      set => m_text = value ?? "";
    }

    public int fontSize { get; set; } = 14;
    public FontStyle fontStyle { get; set; }
    public TextAnchor alignment { get; set; }
    public float lineSpacing { get; set; } = 1f;
    public bool supportRichText { get; set; }
    public bool resizeTextForBestFit { get; set; }
    public int resizeTextMaxSize { get; set; } = 40;

    /// <summary>
    /// Width of the text on one line, at about half the font size per character.
    /// </summary>
    public float preferredWidth {
      get {
        int longest = 0;
        foreach (string line in m_text.Split('\n')) {
          longest = Math.Max(longest, line.Length);
        }
        return longest * fontSize * 0.5f;
      }
    }

    /// <summary>
    /// Height of the text wrapped to the given width.
    /// </summary>
    public float GetPreferredHeight(float width) {
      int perLine = Math.Max(1, (int)(width / (fontSize * 0.5f)));
      int lines = 0;
      foreach (string line in m_text.Split('\n')) {
        lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
      }
      return lines * fontSize * 1.2f * lineSpacing;
    }
  }

}

namespace UnityEngine {
  public enum FontStyle {
    Normal,
    Bold,
    Italic,
    BoldAndItalic,
  }

  public enum TextAnchor {
    UpperLeft,
    UpperCenter,
    UpperRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    LowerLeft,
    LowerCenter,
    LowerRight,
  }
}
