/*
 * Builds the main menu and its screens, routes the menu buttons to them, and forwards load and
 * new-game requests to IMain. Credits, load menu and settings are built in the constructor; the
 * wizard and patch notes are built only on first use, so Hide and the update methods null-check
 * them.
 */
using System;
using System.IO;
using System.Linq;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Map;
using Brarario.Core.Utils;
using Brarario.Unity.InputControl.GameMenu;
using Brarario.Unity.InputControl.Messages;
using Brarario.Unity.MainMenu.Wizard;
using Brarario.Unity.UserInterface;
using Brarario.Unity.Utils;

namespace Brarario.Unity.MainMenu {
  /// <summary>
  /// The main menu and the screens it opens. Each screen's owner hooks it into its button's method.
  /// </summary>
  internal class MainMenuController {
    private readonly UiBuilder m_builder;
    private readonly MainMenuView m_view;
    private readonly CreditsDialog m_creditsDialog;
    private readonly LoadMenuView m_loadMenu;
    private readonly MainSettingsView m_settings;
    private NewGameWizardView m_wizard;
    private PatchNotesView m_patchNotes;

    public IMain Main { get; }

    public MainMenuController(IMain main, UiBuilder builder, IFileSystemHelper fileSystemHelper) {
      Main = main;
      m_builder = builder;
      // Loading a save from the menu view goes straight to IMain, by the save's name without
      // extension.
      m_view = new MainMenuView(builder, x => Main.LoadGame(x.NameNoExtension), onLoadClick, onNewGameClick,
        onSettingsClick, Main.QuitGame, onPatchNotesClick, onCreditsClick, main, fileSystemHelper);
      m_view.Build();
      m_creditsDialog = new CreditsDialog(builder);
      m_loadMenu = new LoadMenuView(main, fileSystemHelper);
      m_loadMenu.BuildUi(builder);
      // A new GameObject carries the CoroutineHelper, one per controller, which is handed to the
      // settings view.
      m_settings = new MainSettingsView(new UnityEngine.GameObject("CoroutineHelper").AddComponent<CoroutineHelper>(), new TutorialProgressCleaner(), RenderingSetting.All);
      m_settings.BuildUi(builder);
    }

    public void Show(MainMenuArgs args) {
      m_view.SetVisibility(true);
      // Messages passed here, such as a failed load from MainMb, are only logged, as errors.
      if (args.Message != null) {
        Log.Error(args.Message);
      }
      if (args.OpenLoadMenu) {
        onLoadClick();
      }
      if (args.OpenNewGameWizard) {
        onNewGameClick();
      }
    }

    public void Hide() {
      m_view.SetVisibility(false);
      m_creditsDialog.Hide();
      m_loadMenu.Hide();
      m_settings.Hide();
      m_wizard?.Hide();
      m_patchNotes?.Hide();
    }

    public void StartNewGame(ImmutableArray<IConfig> configs, ImmutableArray<Type> modTypes) => Main.StartNewGame(configs, modTypes);

    public void InputUpdate() {
      // Escape closes the load menu only when its own InputUpdate returns false; the settings
      // check runs in the same frame, so one press can close both.
      if (m_loadMenu.IsVisible && !m_loadMenu.InputUpdate() && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape)) {
        m_loadMenu.Hide();
      }
      if (m_settings.IsVisible && !m_settings.InputUpdate() && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape)) {
        m_settings.Hide();
      }
    }

    public void RenderUpdate(GameTime time) {
      // The load menu and settings update even when hidden, the lazily built screens only while
      // visible, and patch notes get no sync update.
      m_loadMenu.RenderUpdate(time);
      m_settings.RenderUpdate(time);
      if (m_wizard?.IsVisible == true) {
        m_wizard.RenderUpdate(time);
      }
      if (m_patchNotes?.IsVisible == true) {
        m_patchNotes.RenderUpdate(time);
      }
    }

    public void SyncUpdate(GameTime time) {
      m_loadMenu.SyncUpdate(time);
      m_settings.SyncUpdate(time);
      if (m_wizard?.IsVisible == true) {
        m_wizard.SyncUpdate(time);
      }
    }

    /// <summary>
    /// The wizard is made once, so reopening it keeps the last choices.
    /// </summary>
    private void onNewGameClick() {
      if (m_wizard == null) {
        // Map previews are read from Data/Maps under the app's base directory, once, together with
        // the wizard.
        m_wizard = new NewGameWizardView(this, StaticIslandMapPreviewData.LoadAll(Path.Combine(AppContext.BaseDirectory, "Data", "Maps")));
        m_wizard.BuildUi(m_builder);
      }
      m_wizard.Show();
    }

    private void onLoadClick() => m_loadMenu.Show();

    private void onSettingsClick() => m_settings.Show();

    /// <summary>
    /// Built anew on each opening: versions newer than the newest one of the last opening show as new.
    /// </summary>
    private void onPatchNotesClick() {
      if (m_patchNotes != null) {
        UnityEngine.Object.Destroy(m_patchNotes.GameObject);
      }
      m_patchNotes = new PatchNotesView(Tr.PatchNotes, GlobalPlayerPrefs.LastSeenPatchNotesVersion);
      m_patchNotes.BuildUi(m_builder);
      m_patchNotes.Show();
      // Stored only after the view was built with the old value. For example, with 0.4 last seen
      // and 0.5 at the head of the changelog, the view marks 0.5 as new, then 0.5 is stored, so
      // the next opening marks nothing. An empty changelog stores an empty string.
      GlobalPlayerPrefs.LastSeenPatchNotesVersion = ChangelogUtils.ParseChangelog().Select(x => x.Key).FirstOrDefault() ?? "";
    }

    private void onCreditsClick() => m_creditsDialog.Show();
  }
}
