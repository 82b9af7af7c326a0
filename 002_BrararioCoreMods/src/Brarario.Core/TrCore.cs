/*
 * Registers the core's UI texts the first time the class is used. Each field calls Loc.Str, which
 * throws if its key is already registered unless duplicates are allowed. Each key matches its
 * field name, and the second argument is the English text.
 */
using Brarario.Localization;

namespace Brarario.Core {
  public static class TrCore {
    public static readonly LocStr ModsToInclude__NA = Loc.Str("ModsToInclude__NA", "No mods are installed.");
    public static readonly LocStr ModsToInclude__Title = Loc.Str("ModsToInclude__Title", "Mods to include");
    public static readonly LocStr ModsToInclude__Tooltip = Loc.Str("ModsToInclude__Tooltip", "Extra mods that this game loads. Mods cannot be added or removed later.");
    public static readonly LocStr NewGameWizard__Difficulty = Loc.Str("NewGameWizard__Difficulty", "Difficulty");
    public static readonly LocStr NewGameWizard__Launch = Loc.Str("NewGameWizard__Launch", "Launch");
    public static readonly LocStr NewGameWizard__MapSelection = Loc.Str("NewGameWizard__MapSelection", "Map selection");
    public static readonly LocStr NewGameWizard__Title = Loc.Str("NewGameWizard__Title", "New game");
    public static readonly LocStr Tutorials__Enable = Loc.Str("Tutorials__Enable", "Enable tutorials");
  }
}
