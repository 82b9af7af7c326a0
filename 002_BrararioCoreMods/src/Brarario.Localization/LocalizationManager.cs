using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brarario.Localization {
  /// <summary>
  /// Holds the texts of every registered key. The game ships English only, so a key's English text
  /// is its translation.
  /// </summary>
  public static class LocalizationManager {
    private static readonly Dictionary<string, string> s_texts = new Dictionary<string, string>();
    private static bool s_ignoreDuplicates;

    public static CultureInfo CurrentCultureInfo { get; } = CultureInfo.GetCultureInfo("en-US");

    /// <summary>
    /// Lets a key be registered again, which tools that reload code (such as the map editor) do.
    /// </summary>
    public static void IgnoreDuplicates() {
      s_ignoreDuplicates = true;
    }

    internal static LocStr Register(string id, string englishText) {
      lock (s_texts) {
        if (s_texts.ContainsKey(id) && !s_ignoreDuplicates) {
          throw new InvalidOperationException($"Translation key '{id}' is registered twice.");
        }
        s_texts[id] = englishText;
      }
      return new LocStr(id, englishText);
    }

    /// <summary>
    /// The text of a key; an unknown key is its own text.
    /// </summary>
    public static LocStr GetKey(string id) {
      lock (s_texts) {
        return new LocStr(id, s_texts.TryGetValue(id, out string text) ? text : id);
      }
    }
  }

  public static class Loc {
    public static LocStr Str(string id, string englishText) => LocalizationManager.Register(id, englishText);
  }
}
