using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.SaveGame;
using Brarario.Unity.UserInterface;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu {
  /// <summary>
  /// The in-game menu and the screens it opens. Each screen's owner hooks it into its On* method.
  /// </summary>
  internal class GameMenuController {
    /// <summary>
    /// Until the shortcuts are configurable.
    /// </summary>
    private const KeyCode MENU_KEY = KeyCode.Escape;

    private readonly UiBuilder m_builder;
    private readonly GameMenuView m_view;
    private readonly SaveMenuView m_saveMenu;
    private readonly LoadMenuView m_loadMenu;

    public GameMenuController(IMain main, UiBuilder builder, IFileSystemHelper fileSystemHelper, ISaveManager saveManager,
        GameDifficultyConfig difficultyConfig, RandomProvider randomProvider) {
      m_builder = builder;
      m_view = new GameMenuView(this, difficultyConfig, randomProvider, saveManager, main, Close);
      m_view.BuildUi(builder);
      m_saveMenu = new SaveMenuView(saveManager, fileSystemHelper);
      m_saveMenu.BuildUi(builder);
      m_loadMenu = new LoadMenuView(main, fileSystemHelper);
      m_loadMenu.BuildUi(builder);
    }

    /// <summary>The game is paused while the menu or a screen of it is open.</summary>
    public bool IsOpen => m_view.IsVisible || m_saveMenu.IsVisible || m_loadMenu.IsVisible;

    /// <summary>
    /// The menu key closes the topmost dialog or screen, else opens or closes the menu.
    /// </summary>
    public void InputUpdate() {
      if (m_saveMenu.IsVisible) {
        if (!m_saveMenu.InputUpdate() && Input.GetKeyDown(MENU_KEY)) {
          m_saveMenu.Hide();
        }
        return;
      }
      if (m_loadMenu.IsVisible) {
        if (!m_loadMenu.InputUpdate() && Input.GetKeyDown(MENU_KEY)) {
          m_loadMenu.Hide();
        }
        return;
      }
      if (!Input.GetKeyDown(MENU_KEY) || m_view.CloseQuitDialogIfDisplayed()) {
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
      m_view.CloseQuitDialogIfDisplayed();
      m_view.Hide();
      m_saveMenu.Hide();
      m_loadMenu.Hide();
    }

    public void OnSaveGame() {
      m_saveMenu.Show();
      m_saveMenu.Reset();
    }

    public void OnLoadGame() => m_loadMenu.Show();

    public void OnOpenSettings() { }

    public void OnOpenPatchNotes() { }
  }
}
