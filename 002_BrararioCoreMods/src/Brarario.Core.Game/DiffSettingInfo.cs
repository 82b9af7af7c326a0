using System;
using System.Collections.Generic;
using Brarario.Localization;

namespace Brarario.Core.Game {
  /// <summary>
  /// How a setting's value changes the game's difficulty, against the normal value.
  /// </summary>
  public enum PropDifficultyRating {
    Easy,
    Normal,
    Hard,
  }

  /// <summary>
  /// One difficulty setting of a config: its texts, the values offered and how to read and write it.
  /// </summary>
  public class DiffSettingInfo<T, TConfig> {
    public readonly LocStrFormatted Title;
    public readonly LocStrFormatted Tooltip;
    public readonly T[] Options;
    public readonly Func<TConfig, T> ValueProvider;
    private readonly Action<TConfig, T> m_setter;
    private readonly Func<T, string> m_labeler;
    private readonly T m_normalValue;
    private readonly bool m_higherIsEasier;

    public DiffSettingInfo(LocStr title, LocStr tooltip, T[] options, Func<T, string> labeler,
        Func<TConfig, T> valueProvider, Action<TConfig, T> setter, T normalValue, bool higherIsEasier) {
      Title = title;
      Tooltip = tooltip;
      Options = options;
      m_labeler = labeler;
      ValueProvider = valueProvider;
      m_setter = setter;
      m_normalValue = normalValue;
      m_higherIsEasier = higherIsEasier;
    }

    public string CreateLabel(T value) => m_labeler(value);

    public void SetValue(TConfig config, T value) => m_setter(config, value);

    public PropDifficultyRating GetDifficultyRating(T value) {
      int cmp = Comparer<T>.Default.Compare(value, m_normalValue);
      if (cmp == 0) {
        return PropDifficultyRating.Normal;
      }
      return (cmp > 0) == m_higherIsEasier ? PropDifficultyRating.Easy : PropDifficultyRating.Hard;
    }
  }
}
