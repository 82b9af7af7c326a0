using System;
using System.IO;
using Brarario.Collections.ImmutableCollections;

namespace Brarario.Core.SaveGame {
  public interface ISaveManager {
    bool CanQuitGameWithoutSave();

    void RequestGameSave(string name, Action<SaveResult> onDone);
  }

  /// <summary>
  /// Saves the running game: on request, and every autosave interval of play.
  /// </summary>
  public class SaveManager : ISaveManager {
    public static readonly ImmutableArray<int> AUTOSAVE_OPTIONS_MINUTES = ImmutableArray.Create(5, 10, 15, 20, 30, 60);
    public const int AUTOSAVE_OPTIONS_DEFAULT_INDEX = 1;
    public const string AUTOSAVE_NAME = "Autosave";

    private readonly IFileSystemHelper m_fileSystemHelper;
    private readonly SaveFile m_game;
    private readonly Func<int> m_autosaveIntervalMins;
    private Option<(string name, Action<SaveResult> onDone)> m_pendingSave;
    private float m_playSecsSinceSave;
    private bool m_playedSinceSave;

    public SaveManager(IFileSystemHelper fileSystemHelper, SaveFile game, Func<int> autosaveIntervalMins) {
      m_fileSystemHelper = fileSystemHelper;
      m_game = game;
      m_autosaveIntervalMins = autosaveIntervalMins;
    }

    public bool CanQuitGameWithoutSave() => !m_playedSinceSave;

    /// <summary>
    /// The save is written on the next Update, so the caller shows its pending state first.
    /// </summary>
    public void RequestGameSave(string name, Action<SaveResult> onDone) => m_pendingSave = (name, onDone);

    /// <summary>
    /// Called every frame of the in-game state with the frame's play time (zero while paused).
    /// </summary>
    public void Update(float playSecs) {
      if (m_pendingSave.HasValue) {
        (string name, Action<SaveResult> onDone) = m_pendingSave.Value;
        m_pendingSave = default;
        onDone(save(name));
      }
      if (playSecs <= 0) {
        return;
      }
      m_playedSinceSave = true;
      m_playSecsSinceSave += playSecs;
      if (m_playSecsSinceSave >= m_autosaveIntervalMins() * 60) {
        m_playSecsSinceSave = 0;
        SaveResult result = save(AUTOSAVE_NAME);
        Log.Info(result.Error.HasValue ? "Autosave failed: " + result.Error.Value : "Autosaved to " + result.FilePath.Value);
      }
    }

    private SaveResult save(string name) {
      try {
        string path = m_fileSystemHelper.GetFilePath(name, FileType.SaveGame);
        m_game.Write(path);
        m_playedSinceSave = false;
        m_playSecsSinceSave = 0;
        return new SaveResult(path, default);
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException) {
        return new SaveResult(default, e.Message);
      }
    }
  }
}
