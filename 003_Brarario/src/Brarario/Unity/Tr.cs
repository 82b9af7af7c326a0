/*
 * Declares the Unity layer's texts as static LocStr fields, each made by Loc.Str from a key and a
 * text; code reads the fields directly, or looks a text up by its key where only the key is known,
 * as KbAttribute does.
 */
using Brarario.Localization;

namespace Brarario.Unity {
  /// <summary>
  /// The texts of the game's Unity layer.
  /// </summary>
  public static class Tr {
    /// <summary>
    /// For shortcuts, applying changes means ShortcutsStorage.ApplyChanges, which writes every
    /// shortcut to the file.
    /// </summary>
    public static readonly LocStr ApplyChanges = Loc.Str("ApplyChanges", "Apply changes");
    /// <summary>
    /// Keys mostly equal the field names, with single or double underscores as written; code that
    /// looks a text up by key must use the key string, not the field name.
    /// </summary>
    public static readonly LocStr AudioEffectsVolume__Ambient = Loc.Str("AudioEffectsVolume__Ambient", "Ambient");
    public static readonly LocStr AudioEffectsVolume__EffectsGroup = Loc.Str("AudioEffectsVolume__EffectsGroup", "Effects");
    public static readonly LocStr AudioEffectsVolume__Entities = Loc.Str("AudioEffectsVolume__Entities", "Machines and vehicles");
    public static readonly LocStr AudioEffectsVolume__Master = Loc.Str("AudioEffectsVolume__Master", "Master volume");
    public static readonly LocStr AudioEffectsVolume__Music = Loc.Str("AudioEffectsVolume__Music", "Music");
    public static readonly LocStr AudioEffectsVolume__UI = Loc.Str("AudioEffectsVolume__UI", "User interface");
    public static readonly LocStr AudioSettings_Title = Loc.Str("AudioSettings_Title", "Audio");
    /// <summary>
    /// Label of the setting that MainMb passes to SaveManager as a function reading
    /// GlobalPlayerPrefs.AutosaveIntervalMins, in minutes.
    /// </summary>
    public static readonly LocStr Autosave__Interval = Loc.Str("Autosave__Interval", "Autosave interval");
    public static readonly LocStr Cancel = Loc.Str("Cancel", "Cancel");
    public static readonly LocStr ConfigureMods_Action = Loc.Str("ConfigureMods_Action", "Configure mods");
    public static readonly LocStr ControlsSettings_Title = Loc.Str("ControlsSettings_Title", "Controls");
    public static readonly LocStr DeleteSave__Action = Loc.Str("DeleteSave__Action", "Delete");
    public static readonly LocStr DiscardChanges = Loc.Str("DiscardChanges", "Discard changes");
    /// <summary>
    /// The only button of SaveFileIssueDialog and CreditsDialog, where it hides the dialog.
    /// </summary>
    public static readonly LocStr Dismiss = Loc.Str("Dismiss", "Dismiss");
    public static readonly LocStr EnableMods__Title = Loc.Str("EnableMods__Title", "Mods");
    public static readonly LocStr EnableMods__ToggleLabel = Loc.Str("EnableMods__ToggleLabel", "Enable mods");
    /// <summary>
    /// Matches MainMb, which reads EnableMods only in Awake.
    /// </summary>
    public static readonly LocStr EnableMods__Tooltip = Loc.Str("EnableMods__Tooltip", "Loads the mods in the Mods folder. Takes effect after a restart.");
    public static readonly LocStr ErrorReporting__Title = Loc.Str("ErrorReporting__Title", "Error reporting");
    public static readonly LocStr ErrorReporting__ToggleLabel = Loc.Str("ErrorReporting__ToggleLabel", "Send anonymous error reports");
    public static readonly LocStr ErrorReporting__Tooltip = Loc.Str("ErrorReporting__Tooltip", "Sends anonymous reports of errors so they can be fixed.");
    public static readonly LocStr ExitToMainMenu = Loc.Str("ExitToMainMenu", "Exit to main menu");
    public static readonly LocStr GameSeed = Loc.Str("GameSeed", "Game seed");
    /// <summary>
    /// MainMb seeds the game's RandomProvider from the first RandomSeedConfig in the configs, or
    /// from an empty seed when there is none.
    /// </summary>
    public static readonly LocStr GameSeed__Tooltip = Loc.Str("GameSeed__Tooltip", "The seed of the game's random events. The same seed gives the same events.");
    public static readonly LocStr General = Loc.Str("General", "General");
    public static readonly LocStr KeybindingEmpty = Loc.Str("KeybindingEmpty", "(empty)");
    public static readonly LocStr LastModified_Title = Loc.Str("LastModified_Title", "Last modified");
    public static readonly LocStr Load_Action = Loc.Str("Load_Action", "Load");
    public static readonly LocStr Load_Title = Loc.Str("Load_Title", "Load game");
    public static readonly LocStr ManualSaveInProgress = Loc.Str("ManualSaveInProgress", "Saving the game...");
    /// <summary>
    /// The Menu__ keys label the main-menu and game-menu buttons.
    /// </summary>
    public static readonly LocStr Menu__Continue = Loc.Str("Menu__Continue", "Continue");
    public static readonly LocStr Menu__Load = Loc.Str("Menu__Load", "Load game");
    public static readonly LocStr Menu__OpenSettings = Loc.Str("Menu__OpenSettings", "Settings");
    public static readonly LocStr Menu__Save = Loc.Str("Menu__Save", "Save game");
    public static readonly LocStr MiscellaneousSettings_Title = Loc.Str("MiscellaneousSettings_Title", "General");
    public static readonly LocStr Options = Loc.Str("Options", "Options");
    public static readonly LocStr OverwriteSave__Action = Loc.Str("OverwriteSave__Action", "Overwrite");
    /// <summary>
    /// MainMenuController gives this title to every new patch notes view.
    /// </summary>
    public static readonly LocStr PatchNotes = Loc.Str("PatchNotes", "Patch notes");
    /// <summary>
    /// Labels the action that ends in Application.Quit through MainMb.QuitGame.
    /// </summary>
    public static readonly LocStr QuitGame = Loc.Str("QuitGame", "Quit game");
    public static readonly LocStr QuitGame__ConfirmationQuestion = Loc.Str("QuitGame__ConfirmationQuestion", "Unsaved progress will be lost. Do you want to continue?");
    /// <summary>
    /// For shortcuts, ShortcutsStorage.RestoreDefaults deletes the saved file and builds a new map.
    /// </summary>
    public static readonly LocStr RestoreDefaults = Loc.Str("RestoreDefaults", "Restore defaults");
    public static readonly LocStr SaveName_Placeholder = Loc.Str("SaveName_Placeholder", "Save name");
    public static readonly LocStr SaveNew = Loc.Str("SaveNew", "New save");
    public static readonly LocStr Save_Action = Loc.Str("Save_Action", "Save");
    public static readonly LocStr Save_Title = Loc.Str("Save_Title", "Save game");
    public static readonly LocStr Settings_Title = Loc.Str("Settings_Title", "Settings");
    public static readonly LocStr ShowInExplorer = Loc.Str("ShowInExplorer", "Show in file explorer");
    public static readonly LocStr TutorialReset__Action = Loc.Str("TutorialReset__Action", "Reset");
    public static readonly LocStr TutorialReset__ResetDone = Loc.Str("TutorialReset__ResetDone", "Reset done");
    public static readonly LocStr TutorialReset__Title = Loc.Str("TutorialReset__Title", "Tutorials");
    /// <summary>
    /// TutorialProgressCleaner does this by deleting the TutorialProgress entry from PlayerPrefs.
    /// </summary>
    public static readonly LocStr TutorialReset__Tooltip = Loc.Str("TutorialReset__Tooltip", "Shows every tutorial again.");
    public static readonly LocStr VideoSettings_Title = Loc.Str("VideoSettings_Title", "Video");
    public static readonly LocStr WaitingForKeyPress = Loc.Str("WaitingForKeyPress", "Press keys");
    public static readonly LocStr Return = Loc.Str("Return", "Back");
    /// <summary>
    /// Read by key through TrKey.
    /// </summary>
    public static readonly LocStr X_Minutes = Loc.Str("X Minutes", "{0} minutes");
    /// <summary>
    /// Dropdown titles of the video settings; the display mode options are Windowed and Fullscreen,
    /// below.
    /// </summary>
    public static readonly LocStr VideoSettings__Resolution = Loc.Str("VideoSettings__Resolution", "Resolution");
    public static readonly LocStr VideoSettings__DisplayMode = Loc.Str("VideoSettings__DisplayMode", "Display mode");
    public static readonly LocStr VideoSettings__Windowed = Loc.Str("VideoSettings__Windowed", "Windowed");
    public static readonly LocStr VideoSettings__Fullscreen = Loc.Str("VideoSettings__Fullscreen", "Fullscreen");
    public static readonly LocStr VideoSettings__Quality = Loc.Str("VideoSettings__Quality", "Quality");
    /// <summary>
    /// KbCategoriesData maps each KbCategory to one of these three, so a new category needs a text
    /// here and an entry there.
    /// </summary>
    public static readonly LocStr KbCategory__General = Loc.Str("KbCategory__General", "General");
    public static readonly LocStr KbCategory__Game = Loc.Str("KbCategory__Game", "Game");
    public static readonly LocStr KbCategory__MapEditor = Loc.Str("KbCategory__MapEditor", "Map editor");
    /// <summary>
    /// The keys of the Kb__ texts are the title ids in ShortcutsMap's Kb attributes, which
    /// KbAttribute.Title looks up through TrKey, so a renamed key must change in both places.
    /// </summary>
    public static readonly LocStr Kb__OpenGameMenu = Loc.Str("Kb__OpenGameMenu", "Open menu");
    /// <summary>
    /// Its key is the TooltipId of OpenGameMenu, whose primary Escape binding is marked readonly.
    /// </summary>
    public static readonly LocStr Kb__OpenGameMenu__Tooltip = Loc.Str("Kb__OpenGameMenu__Tooltip", "Escape always opens the menu.");
    public static readonly LocStr Kb__TakeScreenshot = Loc.Str("Kb__TakeScreenshot", "Take screenshot");
    public static readonly LocStr Kb__PauseGame = Loc.Str("Kb__PauseGame", "Pause game");
    /// <summary>
    /// Its key is FastCamera's title id; that shortcut is set to ignore key conflicts.
    /// </summary>
    public static readonly LocStr Kb__FastCamera = Loc.Str("Kb__FastCamera", "Move camera faster (hold)");
    public static readonly LocStr Kb__ToggleResourceOverlay = Loc.Str("Kb__ToggleResourceOverlay", "Show resources");
    /// <summary>
    /// Takes two values, for {0} and {1}.
    /// </summary>
    public static readonly LocStr MapIslandSize = Loc.Str("MapIslandSize", "Island size: {0} x {1} tiles");
    /// <summary>
    /// Opens NewGameWizardView, which is built once and so keeps its choices.
    /// </summary>
    public static readonly LocStr Menu__NewGame = Loc.Str("Menu__NewGame", "New game");
    public static readonly LocStr Menu__Credits = Loc.Str("Menu__Credits", "Credits");
    public static readonly LocStr Menu__ReportIssue = Loc.Str("Menu__ReportIssue", "Report an issue");
    public static readonly LocStr Menu__Discord = Loc.Str("Menu__Discord", "Join Discord");
    /// <summary>
    /// CreditsDialog shows this as its message; \n starts a new line.
    /// </summary>
    public static readonly LocStr Credits__Text = Loc.Str("Credits__Text", "Brarario\n\nMade by the Brarario team.\nThanks to every player who reported an issue.");
    public static readonly LocStr Continue__Tooltip = Loc.Str("Continue__Tooltip", "Loads the latest save");
    /// <summary>
    /// SaveFileIssueDialog fills {0} with the failure message, or with an empty string when there
    /// is none, so the text then ends in a colon and a space.
    /// </summary>
    public static readonly LocStr SaveIssue__Unreadable = Loc.Str("SaveIssue__Unreadable", "The save file cannot be read: {0}");
    /// <summary>
    /// {0} gets the save's SaveVersion from its LoadFailInfo.
    /// </summary>
    public static readonly LocStr SaveIssue__NewerVersion = Loc.Str("SaveIssue__NewerVersion", "The save was made by a newer version of the game (save format {0}).");
    /// <summary>
    /// Also the text for any failure reason that SaveFileIssueDialog does not name.
    /// </summary>
    public static readonly LocStr SaveIssue__MissingMods = Loc.Str("SaveIssue__MissingMods", "The save needs mods that are not installed.");
    public static readonly LocStr LoadBlocked__MissingMods = Loc.Str("LoadBlocked__MissingMods", "Tick off or install the mods that are not installed.");
    /// <summary>
    /// MainMb.LoadGame takes a chosen mod list as extraMods, which then replaces the extra mods
    /// listed in the save.
    /// </summary>
    public static readonly LocStr ModConfig__Message = Loc.Str("ModConfig__Message", "Choose the mods to load with this save.");
    public static readonly LocStr ModConfig__Save = Loc.Str("ModConfig__Save", "Save:");
    public static readonly LocStr ModConfig__InSave = Loc.Str("ModConfig__InSave", "Mods in the save");
    public static readonly LocStr ModConfig__Available = Loc.Str("ModConfig__Available", "Other installed mods");
  }
}
