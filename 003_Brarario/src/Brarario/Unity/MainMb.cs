/*
 * Entry behaviour of the game: Awake finds the core mods, the DLCs and, if enabled, the extra
 * mods, then builds the main menu. Update then drives either the main menu or, once a game is
 * entered, the game menu and the save manager. A null m_gameMenu is what selects the main menu, so
 * enterGame and GoToMainMenu set and clear it together with the save manager and the game's
 * configs and mods.
 */
using System;
using System.IO;
using System.Linq;
using Brarario.Base;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Mods;
using Brarario.Core.SaveGame;
using Brarario.Unity.Audio;
using Brarario.Unity.InputControl.GameMenu;
using Brarario.Unity.MainMenu;
using Brarario.Unity.UserInterface;
using Brarario.Unity.Utils;
using UnityEngine;

namespace Brarario.Unity {
  /// <summary>
  /// The game's start, the first behaviour of the first scene: it shows the main menu and runs the
  /// game that StartNewGame or LoadGame enter, until the game goes back to the main menu.
  /// </summary>
  public class MainMb : MonoBehaviour, IMain {
    /// <summary>DLCs only add content, so a save that names a missing one still loads.</summary>
    private const string DLC_ASSEMBLY_PREFIX = ", Brarario.Dlc.";

    private UiBuilder m_builder;
    private IFileSystemHelper m_fileSystemHelper;
    private MainMenuController m_mainMenu;
    private SaveManager m_saveManager;
    private GameMenuController m_gameMenu;

    public ImmutableArray<AvailableModData> CoreMods { get; private set; }
    public ImmutableArray<AvailableModData> DlcMods { get; private set; }
    public ImmutableArray<AvailableModData> ExtraMods { get; private set; }

    /// <summary>The running game's configs and mods; default while in the main menu.</summary>
    public ImmutableArray<IConfig> GameConfigs { get; private set; }
    public ImmutableArray<Type> GameMods { get; private set; }

    private void Awake() {
      RenderingSetting.ApplyStored();
      m_builder = new UiBuilder(new AudioDb());
      m_fileSystemHelper = new FileSystemHelper(Application.persistentDataPath);
      CoreMods = ImmutableArray.Create(ModHelper.CreateModData(typeof(CoreMod), null), ModHelper.CreateModData(typeof(BaseMod), null));
      DlcMods = ModHelper.FindMods(Path.Combine(Application.persistentDataPath, "DLCs"));
      // EnableMods is read only here, so changing it has no effect until Awake runs again.
      ExtraMods = GlobalPlayerPrefs.EnableMods
        ? ModHelper.FindMods(Path.Combine(Application.persistentDataPath, "Mods"))
        : ImmutableArray<AvailableModData>.Empty;
      m_mainMenu = new MainMenuController(this, m_builder, m_fileSystemHelper);
    }

    private void Update() {
      var time = new GameTime(Time.deltaTime);
      if (m_gameMenu == null) {
        m_mainMenu.InputUpdate();
        m_mainMenu.SyncUpdate(time);
        m_mainMenu.RenderUpdate(time);
        return;
      }
      m_gameMenu.InputUpdate();
      m_gameMenu.SyncUpdate(time);
      m_gameMenu.RenderUpdate(time);
      // Passes zero while the game menu is open, so the save manager's clock stops then.
      m_saveManager.Update(m_gameMenu.IsOpen ? 0 : Time.deltaTime);
    }

    /// <summary>
    /// A substring test: 'A.B, Brarario.Dlc.Sea' matches, but 'Brarario.Dlc.Sea.A' does not,
    /// because the prefix starts with a comma and a space.
    /// </summary>
    public bool IsOptionalDlc(LoadedModInfo mod) => mod.TypeStr.Contains(DLC_ASSEMBLY_PREFIX);

    public void StartNewGame(ImmutableArray<IConfig> configs, ImmutableArray<Type> modTypes) =>
      enterGame(configs, modTypes.ToArray());

    public void LoadGame(string saveNameNoExtension, ImmutableArray<Type> extraMods = default) {
      Option<SaveFile> file = SaveFile.Read(m_fileSystemHelper.GetFilePath(saveNameNoExtension, FileType.SaveGame), out Option<LoadFailInfo> fail);
      if (fail.HasValue) {
        // The reason and message only reach the log, through MainMenuController.Show; neither flag
        // opens a screen.
        GoToMainMenu(new MainMenuArgs($"Failed to load '{saveNameNoExtension}': {fail.Value.FailReason} {fail.Value.Message?.Value}", false, false));
        return;
      }
      // Save mods that no longer resolve to a type, or whose type is not among the installed extra
      // mods, are dropped; core and DLC entries fall out here too, and enterGame adds them back.
      Type[] savedExtraMods = file.Value.Mods.Select(x => ModHelper.GetModTypeMaybe(x.TypeStr))
        .Where(x => x != null && ExtraMods.Any(m => m.ModType == x)).ToArray();
      // A default extraMods means the save's list is used; an Empty one, which is not default,
      // loads with no extra mods.
      enterGame(file.Value.Configs, extraMods.IsDefault ? savedExtraMods : extraMods.ToArray());
    }

    public void GoToMainMenu(MainMenuArgs args) {
      m_gameMenu?.Close();
      m_gameMenu = null;
      m_saveManager = null;
      GameConfigs = default;
      GameMods = default;
      m_mainMenu.Show(args);
    }

    public void QuitGame() => Application.Quit();

    /// <summary>
    /// The game's mods are the core mods, the installed DLCs and the extra mods chosen for it.
    /// </summary>
    private void enterGame(ImmutableArray<IConfig> configs, Type[] extraMods) {
      // Core mods come first, then every installed DLC, then only the extra mods whose type was
      // requested; requested types that are not installed are skipped.
      AvailableModData[] mods = CoreMods.Concat(DlcMods).Concat(ExtraMods.Where(x => extraMods.Contains(x.ModType))).ToArray();
      m_gameMenu?.Close();
      m_mainMenu.Hide();
      GameConfigs = configs;
      GameMods = mods.Select(x => x.ModType).ToImmutableArray();
      // The save records the same mod list as GameMods; the interval is passed as a function, so a
      // changed setting reaches the save manager without starting a new game.
      m_saveManager = new SaveManager(m_fileSystemHelper,
        new SaveFile(mods.Select(x => ModHelper.CreateModInfo(x.ModType)).ToImmutableArray(), configs),
        () => GlobalPlayerPrefs.AutosaveIntervalMins);
      // A missing difficulty config passes null, and a missing seed config falls back to one with
      // an empty seed.
      m_gameMenu = new GameMenuController(this, m_builder, m_fileSystemHelper, m_saveManager,
        configs.OfType<GameDifficultyConfig>().FirstOrDefault(),
        new RandomProvider(configs.OfType<RandomSeedConfig>().FirstOrDefault() ?? new RandomSeedConfig("")));
      Log.Info($"Game started: {configs.Length} configs ({string.Join(", ", configs.Select(x => x.GetType().Name))}), mods: {string.Join(", ", mods.Select(x => x.Name))}");
    }
  }
}
