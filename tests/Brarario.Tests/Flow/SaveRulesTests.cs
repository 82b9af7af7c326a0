/*
 * Tests SaveManager, FileSystemHelper and ModHelper directly, without UI, in a fresh temp
 * directory per test instance. newManager builds a manager around a save that holds only the core
 * mod, with the autosave interval in minutes read through a callback. write puts raw text at a
 * save path and sets its write time, so listing order and file contents can be set by hand.
 */
using System;
using System.IO;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.SaveGame;
using Xunit;

namespace BrararioTests.Flow {
  public class SaveRulesTests {
    private readonly string m_dir = Directory.CreateTempSubdirectory().FullName;
    private readonly FileSystemHelper m_files;

    public SaveRulesTests() {
      m_files = new FileSystemHelper(m_dir);
    }

    private SaveManager newManager(int autosaveMins = 10) => new SaveManager(m_files,
      new SaveFile(ImmutableArray.Create(new LoadedModInfo("CoreMod", "Brarario.Core.Mods.CoreMod, Brarario.CoreMods", 1)),
        ImmutableArray<IConfig>.Empty),
      () => autosaveMins);

    private string write(string name, string text, DateTime time) {
      string path = m_files.GetFilePath(name, FileType.SaveGame);
      File.WriteAllText(path, text);
      File.SetLastWriteTime(path, time);
      return path;
    }

    [Fact]
    public void SavesAreSortedNewestFirst() {
      write("old", "{}", new DateTime(2020, 1, 1));
      write("new", "{}", new DateTime(2022, 1, 1));
      write("mid", "{}", new DateTime(2021, 1, 1));
      // Order follows the write times set above (2022, 2021, 2020), not the order in which the
      // files were written.
      Assert.Equal(new[] { "new", "mid", "old" }, Array.ConvertAll(m_files.GetAllSavesSorted(), x => x.NameNoExtension));
      Assert.Equal("new", m_files.GetLatestSaveFile().Value.NameNoExtension);
    }

    [Fact]
    public void UnreadableOrNewerFileGivesItsReason() {
      // Text that is not JSON fails as Unreadable; a FormatVersion one above the supported one
      // fails as NewerVersion, returns no mods and reports that version.
      var garbage = new SaveFileInfo(write("garbage", "not json", DateTime.Now), DateTime.Now);
      ModHelper.LoadModsFromSaveFile(m_files, garbage, out var fail);
      Assert.Equal(LoadFailInfo.Reason.Unreadable, fail.Value.FailReason);

      var newer = new SaveFileInfo(write("newer", $"{{\"FormatVersion\": {SaveFile.FORMAT_VERSION + 1}}}", DateTime.Now), DateTime.Now);
      Assert.True(ModHelper.LoadModsFromSaveFile(m_files, newer, out fail).IsEmpty);
      Assert.Equal(LoadFailInfo.Reason.NewerVersion, fail.Value.FailReason);
      Assert.Equal(SaveFile.FORMAT_VERSION + 1, fail.Value.SaveVersion);
    }

    [Fact]
    public void AutosavesAfterTheIntervalOfPlay() {
      SaveManager manager = newManager(autosaveMins: 5);
      // Update takes seconds while the interval is in minutes: 5 minutes is 300 seconds, so 299
      // does not autosave and one more second does.
      manager.Update(299);
      Assert.False(m_files.FileExists(SaveManager.AUTOSAVE_NAME, FileType.SaveGame, false));
      manager.Update(1);
      Assert.True(m_files.FileExists(SaveManager.AUTOSAVE_NAME, FileType.SaveGame, false));
      // The autosave counts as a save, so nothing is left unsaved.
      Assert.True(manager.CanQuitGameWithoutSave());
    }

    [Fact]
    public void CanQuitWithoutSaveOnlyWhenNothingWasPlayedSinceTheSave() {
      SaveManager manager = newManager();
      Assert.True(manager.CanQuitGameWithoutSave());
      manager.Update(1);
      Assert.False(manager.CanQuitGameWithoutSave());
      // The requested save is only seen as done after the following Update, even one with zero
      // elapsed time.
      manager.RequestGameSave("game", _ => { });
      manager.Update(0);
      Assert.True(manager.CanQuitGameWithoutSave());
    }
  }
}
