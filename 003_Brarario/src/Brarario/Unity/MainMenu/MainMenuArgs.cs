namespace Brarario.Unity.MainMenu {
  /// <summary>
  /// What the main menu shows on arrival: a message to log, the load menu or the new game wizard.
  /// </summary>
  public readonly struct MainMenuArgs {
    public readonly string Message;
    public readonly bool OpenLoadMenu;
    public readonly bool OpenNewGameWizard;

    public MainMenuArgs(string message, bool openLoadMenu, bool openNewGameWizard) {
      Message = message;
      OpenLoadMenu = openLoadMenu;
      OpenNewGameWizard = openNewGameWizard;
    }
  }
}
