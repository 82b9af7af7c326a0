using System;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Mods;
using Brarario.Core.SaveGame;
using Brarario.Unity.MainMenu;

namespace Brarario.Unity {
  public interface IMain {
    ImmutableArray<AvailableModData> CoreMods { get; }
    ImmutableArray<AvailableModData> DlcMods { get; }
    ImmutableArray<AvailableModData> ExtraMods { get; }

    /// <summary>A DLC that a save may name without it being installed.</summary>
    bool IsOptionalDlc(LoadedModInfo mod);

    void StartNewGame(ImmutableArray<IConfig> configs, ImmutableArray<Type> modTypes);

    /// <summary>Without extraMods, the save's own installed extra mods are loaded.</summary>
    void LoadGame(string saveNameNoExtension, ImmutableArray<Type> extraMods = default);

    void GoToMainMenu(MainMenuArgs args);

    void QuitGame();
  }
}
