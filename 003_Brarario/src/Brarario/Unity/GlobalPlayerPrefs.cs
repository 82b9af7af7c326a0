using Brarario.Core.SaveGame;
using UnityEngine;

namespace Brarario.Unity {
  /// <summary>
  /// The player's settings that are not tied to a game, kept in PlayerPrefs.
  /// </summary>
  public static class GlobalPlayerPrefs {
    public static int AutosaveIntervalMins {
      get => PlayerPrefs.GetInt(nameof(AutosaveIntervalMins), SaveManager.AUTOSAVE_OPTIONS_MINUTES[SaveManager.AUTOSAVE_OPTIONS_DEFAULT_INDEX]);
      set => PlayerPrefs.SetInt(nameof(AutosaveIntervalMins), value);
    }

    /// <summary>Read at the start, when the mods are found.</summary>
    public static bool EnableMods {
      get => PlayerPrefs.GetInt(nameof(EnableMods)) != 0;
      set => PlayerPrefs.SetInt(nameof(EnableMods), value ? 1 : 0);
    }

    public static bool DisableAnonymousErrorLogs {
      get => PlayerPrefs.GetInt(nameof(DisableAnonymousErrorLogs)) != 0;
      set => PlayerPrefs.SetInt(nameof(DisableAnonymousErrorLogs), value ? 1 : 0);
    }
  }
}
