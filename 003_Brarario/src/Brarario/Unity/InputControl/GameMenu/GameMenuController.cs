/*
 * Runs the in-game menu and its save, load, settings and patch-notes screens, all built once in
 * the constructor. InputUpdate sends the menu key to whichever screen is open, checked in a fixed
 * order, and Close hides them all. The owner drives the controller through InputUpdate,
 * RenderUpdate and SyncUpdate. The menu view receives this controller and Close.
 */
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.SaveGame;
using Brarario.Unity.InputControl.Messages;
using Brarario.Unity.UserInterface;
using Brarario.Unity.Utils;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu {
  /// <summary>
  /// The in-game menu and the screens it opens. Each screen's owner hooks it into its On* method.
  /// </summary>
  internal class GameMenuController {
    private static bool isMenuKeyDown => ShortcutsStorage.Current.OpenGameMenu.IsDown;

    private readonly UiBuilder m_builder;
    private readonly GameMenuView m_view;
    private readonly SaveMenuView m_saveMenu;
    private readonly LoadMenuView m_loadMenu;
    private readonly PatchNotesView m_patchNotes;
    private readonly MainSettingsView m_settings;

    public GameMenuController(IMain main, UiBuilder builder, IFileSystemHelper fileSystemHelper, ISaveManager saveManager,
        GameDifficultyConfig difficultyConfig, RandomProvider randomProvider) {
      m_builder = builder;
      // The view gets the controller and Close so its buttons can open screens and close the whole
      // menu.
      m_view = new GameMenuView(this, difficultyConfig, randomProvider, saveManager, main, Close);
      m_view.BuildUi(builder);
      m_saveMenu = new SaveMenuView(saveManager, fileSystemHelper);
      m_saveMenu.BuildUi(builder);
      // The save screen's close button hides only that screen and leaves the menu view as it was.
      m_saveMenu.SetOnCloseButtonClickAction(m_saveMenu.Hide);
      m_loadMenu = new LoadMenuView(main, fileSystemHelper);
      m_loadMenu.BuildUi(builder);
      m_patchNotes = new PatchNotesView(Tr.PatchNotes);
      m_patchNotes.BuildUi(builder);
      // The settings screen gets a new GameObject to run its coroutines on.
      m_settings = new MainSettingsView(new GameObject("CoroutineHelper").AddComponent<CoroutineHelper>(), new TutorialProgressCleaner(), RenderingSetting.All);
      m_settings.BuildUi(builder);
    }

    /// <summary>The game is paused while the menu or a screen of it is open.</summary>
    public bool IsOpen => m_view.IsVisible || m_saveMenu.IsVisible || m_loadMenu.IsVisible || m_settings.IsVisible;

    /// <summary>
    /// The menu key closes the topmost dialog or screen, else opens or closes the menu.
    /// </summary>
    public void InputUpdate() {
      if (m_patchNotes.IsVisible) {
        // Its RenderUpdate closes it on Escape.
        return;
      }
      // Screens are checked in order: patch notes, save, settings, load. Only the first visible
      // one handles input this update.
      if (m_saveMenu.IsVisible) {
        // A screen's InputUpdate returning true means it used the input. Only when it returns
        // false does the menu key hide that screen.
        if (!m_saveMenu.InputUpdate() && isMenuKeyDown) {
          m_saveMenu.Hide();
        }
        return;
      }
      if (m_settings.IsVisible) {
        if (!m_settings.InputUpdate() && isMenuKeyDown) {
          m_settings.Hide();
        }
        return;
      }
      if (m_loadMenu.IsVisible) {
        if (!m_loadMenu.InputUpdate() && isMenuKeyDown) {
          m_loadMenu.Hide();
        }
        return;
      }
      // An open quit dialog takes the menu key first. Closing the dialog uses up the press, so the
      // menu stays open.
      if (!isMenuKeyDown || m_view.CloseQuitDialogIfDisplayed()) {
        return;
      }
      if (m_view.IsVisible) {
        Close();
      }
      else {
        m_view.Show();
      }
    }

    public void Close() {
      // Hides every screen, patch notes included, along with any quit dialog.
      m_view.CloseQuitDialogIfDisplayed();
      m_view.Hide();
      m_saveMenu.Hide();
      m_loadMenu.Hide();
      m_patchNotes.Hide();
      m_settings.Hide();
    }

    public void RenderUpdate(GameTime time) {
      m_view.RenderUpdate(time);
      // Patch notes are not part of IsOpen, and they get render updates only while they are
      // visible.
      if (m_patchNotes.IsVisible) {
        m_patchNotes.RenderUpdate(time);
      }
    }

    /// <summary>
    /// Only the menu view takes sync updates.
    /// </summary>
    public void SyncUpdate(GameTime time) => m_view.SyncUpdate(time);

    public void OnSaveGame() {
      // The save screen is reset on every opening, after it is shown.
      m_saveMenu.Show();
      m_saveMenu.Reset();
    }

    public void OnLoadGame() => m_loadMenu.Show();

    public void OnOpenSettings() => m_settings.Show();

    public void OnOpenPatchNotes() => m_patchNotes.Show();
  }
}
