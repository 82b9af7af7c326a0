using System;
using System.Linq;
using Brarario.Collections.ImmutableCollections;
using Brarario.Localization;
using UnityEngine;

namespace Brarario.Unity.Utils {
  /// <summary>
  /// One video option: its choices, the choice the engine has now, and applying one. An applied
  /// choice is kept in PlayerPrefs and applied again at the next start by ApplyStored.
  /// </summary>
  public sealed class RenderingSetting {
    private static readonly (int w, int h)[] RESOLUTIONS = { (1280, 720), (1600, 900), (1920, 1080), (2560, 1440), (3840, 2160) };

    public static readonly ImmutableArray<RenderingSetting> All = ImmutableArray.Create(
      new RenderingSetting("Resolution", Tr.VideoSettings__Resolution, RESOLUTIONS.Select(r => $"{r.w} x {r.h}").ToImmutableArray(),
        () => Array.IndexOf(RESOLUTIONS, (Screen.width, Screen.height)),
        i => Screen.SetResolution(RESOLUTIONS[i].w, RESOLUTIONS[i].h, Screen.fullScreen)),
      new RenderingSetting("DisplayMode", Tr.VideoSettings__DisplayMode,
        ImmutableArray.Create(Tr.VideoSettings__Windowed.TranslatedString, Tr.VideoSettings__Fullscreen.TranslatedString),
        () => Screen.fullScreen ? 1 : 0,
        i => Screen.fullScreen = i == 1),
      new RenderingSetting("Quality", Tr.VideoSettings__Quality, QualitySettings.names.ToImmutableArray(),
        QualitySettings.GetQualityLevel,
        i => QualitySettings.SetQualityLevel(i)));

    public readonly LocStr Title;
    public readonly ImmutableArray<string> Options;
    private readonly string m_prefsKey;
    private readonly Func<int> m_current;
    private readonly Action<int> m_apply;

    private RenderingSetting(string name, LocStr title, ImmutableArray<string> options, Func<int> current, Action<int> apply) {
      m_prefsKey = "Video_" + name;
      Title = title;
      Options = options;
      m_current = current;
      m_apply = apply;
    }

    /// <summary>
    /// The index of the engine's current value in Options; -1 when it is none of them.
    /// </summary>
    public int CurrentIndex => m_current();

    public void Apply(int index) {
      m_apply(index);
      PlayerPrefs.SetInt(m_prefsKey, index);
    }

    public static void ApplyStored() {
      foreach (RenderingSetting setting in All) {
        if (PlayerPrefs.HasKey(setting.m_prefsKey)) {
          setting.m_apply(PlayerPrefs.GetInt(setting.m_prefsKey));
        }
      }
    }
  }
}
