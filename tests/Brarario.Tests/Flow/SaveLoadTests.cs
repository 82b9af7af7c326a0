/*
 * Plays save, load, overwrite, delete and mod selection through the UI and checks the files
 * written under the Saves folder of persistentDataPath. startGame begins a Hard game with a given
 * seed, so loaded configs can be told apart from defaults. saveAs walks the in-game menu to a new
 * named save and runs one frame before anything is checked. TestExtraMod is a data-only mod that
 * registers nothing; its assembly is copied into a Mods folder to appear as an extra mod.
 */
using System;
using System.IO;
using System.Linq;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Mods;
using Brarario.Core.Prototypes;
using Brarario.Core.SaveGame;
using Brarario.Unity;
using UnityEngine;
using Xunit;

namespace BrararioTests.Flow {
  public class TestExtraMod : DataOnlyMod {
    public override string Name => "Extra";
    public override int Version => 3;

    public override void RegisterPrototypes(ProtoRegistrator registrator) { }
  }

  public class SaveLoadTests {
    /// <summary>
    /// Reads persistentDataPath at call time, so it follows whatever directory FlowUi.Start set for
    /// the current test.
    /// </summary>
    private static string savePath(string name) => Path.Combine(Application.persistentDataPath, "Saves", name + ".save");

    private static MainMb startGame(string seed = "seed", string dataDir = null) {
      MainMb main = FlowUi.Start(dataDir);
      main.StartNewGame(ImmutableArray.Create<IConfig>(GameDifficultyConfig.Hard(), new RandomSeedConfig(seed)), ImmutableArray<Type>.Empty);
      return main;
    }

    private static void saveAs(string name) {
      FlowUi.Press(KeyCode.Escape);
      FlowUi.Click("Save game");
      FlowUi.Click("New save");
      FlowUi.Type("SaveNameInput", name);
      FlowUi.Click("Save");
      FlowUi.Frames(1);
    }

    [Fact]
    public void SaveThenLoadRestoresTheConfigs() {
      MainMb main = startGame("abc");
      saveAs("first");
      Assert.True(FlowUi.IsShown("first.save"));
      FlowUi.Click("Dismiss");
      FlowUi.Click("Exit to main menu");
      FlowUi.Click("Load game");
      FlowUi.Click("first");
      FlowUi.Click("Load");
      Assert.Equal("Hard", main.GameConfigs.OfType<GameDifficultyConfig>().Single().Preset);
      Assert.Equal("abc", main.GameConfigs.OfType<RandomSeedConfig>().Single().Seed);
    }

    [Fact]
    public void SavingOverASaveAsksFirst() {
      startGame();
      saveAs("first");
      FlowUi.Click("Dismiss");
      // The file is dated back a day so a later write can be told apart from none, even if both
      // fall in the same clock tick.
      DateTime written = File.GetLastWriteTimeUtc(savePath("first"));
      File.SetLastWriteTimeUtc(savePath("first"), written.AddDays(-1));
      FlowUi.Click("Save game");
      FlowUi.Click("first");
      FlowUi.Click("Save");
      Assert.True(FlowUi.IsShown("Overwrite"));
      // Before Overwrite is confirmed the file still carries the back-dated time, so Save alone
      // wrote nothing.
      Assert.Equal(written.AddDays(-1), File.GetLastWriteTimeUtc(savePath("first")));
      FlowUi.Click("Overwrite");
      FlowUi.Frames(1);
      Assert.NotEqual(written.AddDays(-1), File.GetLastWriteTimeUtc(savePath("first")));
    }

    [Fact]
    public void HeldEnterSavesOnce() {
      startGame();
      FlowUi.Press(KeyCode.Escape);
      FlowUi.Click("Save game");
      FlowUi.Click("New save");
      FlowUi.Type("SaveNameInput", "first");
      // Return held for three frames must save only once: a second save under the same name would
      // raise the Overwrite prompt, which the next assertion rules out.
      FlowUi.Hold(KeyCode.Return, 3);
      Assert.True(FlowUi.IsShown("first.save"));
      Assert.False(FlowUi.IsShown("Overwrite"));
    }

    [Fact]
    public void HeldEnterLoadsOnce() {
      startGame();
      saveAs("first");
      FlowUi.Click("Dismiss");
      FlowUi.Click("Exit to main menu");
      FlowUi.Click("Load game");
      FlowUi.Click("first");
      // The file is broken after its row is chosen, so every load attempt fails and logs one error
      // line, and the count of those lines is the count of loads.
      File.WriteAllText(savePath("first"), "broken");
      // Errors go to standard output, which is swapped for a StringWriter during the hold and
      // restored after it.
      TextWriter stdout = Console.Out;
      var log = new StringWriter();
      Console.SetOut(log);
      FlowUi.Hold(KeyCode.Return, 3);
      Console.SetOut(stdout);
      Assert.Single(log.ToString().Split('\n'), x => x.StartsWith("[Error] Failed to load 'first'"));
    }

    [Fact]
    public void DeleteRemovesTheFileAndTheRow() {
      startGame();
      saveAs("first");
      FlowUi.Click("Dismiss");
      FlowUi.Click("Load game");
      FlowUi.Click("first");
      FlowUi.Click("Delete");
      // Click takes the last drawn match, so this second Delete hits the button brought up on top
      // by the first click.
      FlowUi.Click("Delete");
      Assert.False(File.Exists(savePath("first")));
      FlowUi.Click("Dismiss");
      Assert.False(FlowUi.IsShown("first"));
    }

    [Fact]
    public void NewSaveRowWhenThereAreNoSaves() {
      startGame();
      FlowUi.Press(KeyCode.Escape);
      FlowUi.Click("Save game");
      // With no saves, the list offers this row, which fills the name field with a generated name
      // starting with save_.
      FlowUi.Click("< New Save >");
      Assert.StartsWith("save_", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().Single(x => x.name == "SaveNameInput").text);
    }

    [Fact]
    public void ContinueWithAMissingModShowsTheIssue() {
      string dir = Directory.CreateTempSubdirectory().FullName;
      Directory.CreateDirectory(Path.Combine(dir, "Saves"));
      // A save naming a mod type that no loaded assembly provides is written into a fresh data
      // directory before the game starts, so it is the only save Continue can find.
      new SaveFile(ImmutableArray.Create(new LoadedModInfo("Gone", "Gone.GoneMod, Gone", 1)), ImmutableArray<IConfig>.Empty)
        .Write(Path.Combine(dir, "Saves", "modded.save"));
      MainMb main = FlowUi.Start(dir);
      FlowUi.Click("Continue");
      Assert.True(FlowUi.IsShown(Tr.SaveIssue__MissingMods.TranslatedString));
      // The missing mod stops the load, so no game is started.
      Assert.True(main.GameConfigs.IsDefault);
    }

    [Fact]
    public void ConfigureModsLoadsWithTheTickedMods() {
      string dir = Directory.CreateTempSubdirectory().FullName;
      Directory.CreateDirectory(Path.Combine(dir, "Mods"));
      File.Copy(typeof(TestExtraMod).Assembly.Location, Path.Combine(dir, "Mods", "Extra.dll"));
      // Mods are enabled only after a first start; the second start in the same directory is the
      // one checked for the copied mod in ExtraMods.
      FlowUi.Start(dir);
      GlobalPlayerPrefs.EnableMods = true;
      MainMb main = FlowUi.Start(dir);
      Assert.Contains(main.ExtraMods, x => x.ModType == typeof(TestExtraMod));
      main.StartNewGame(ImmutableArray.Create<IConfig>(GameDifficultyConfig.Normal()), ImmutableArray.Create(typeof(TestExtraMod)));
      saveAs("modded");
      FlowUi.Click("Dismiss");
      FlowUi.Click("Load game");
      FlowUi.Click("modded");
      FlowUi.Click("Configure mods");
      // Unticking with SwitchBtn before Load must leave TestExtraMod out of the loaded GameMods.
      FlowUi.Click("SwitchBtn");
      FlowUi.Click("Load");
      Assert.DoesNotContain(typeof(TestExtraMod), main.GameMods);
    }
  }
}
