using System.Globalization;

namespace Brarario.Localization {
  /// <summary>
  /// A translatable text: its key and the text in the current language.
  /// </summary>
  public readonly struct LocStr {
    public readonly string Id;
    public readonly string TranslatedString;

    public LocStr(string id, string translatedString) {
      Id = id;
      TranslatedString = translatedString;
    }

    public LocStrFormatted Format(params object[] args) =>
      new LocStrFormatted(string.Format(LocalizationManager.CurrentCultureInfo, TranslatedString, args));

    public static implicit operator LocStrFormatted(LocStr str) => new LocStrFormatted(str.TranslatedString);

    public override string ToString() => TranslatedString;
  }

  /// <summary>
  /// A final text, translated and with its arguments filled in.
  /// </summary>
  public readonly struct LocStrFormatted {
    private readonly string m_value;

    public LocStrFormatted(string text) {
      m_value = text;
    }

    public string Value => m_value ?? "";

    public bool IsNotEmpty => !string.IsNullOrEmpty(m_value);

    public override string ToString() => Value;
  }
}
