/*
 * Drives a started game through the in-game menu with FlowUi, checking that Escape toggles the
 * menu and that leaving for the main menu asks first only once frames have run. startGame begins a
 * Normal game with a fixed seed and no mods, and each test then presses and clicks as a user
 * would. An empty GameConfigs (IsDefault) is the sign that the game was left and the main menu is
 * back.
 */
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Unity;
using UnityEngine;
using Xunit;

namespace BrararioTests.Flow {
  public class GameMenuTests {
    private static MainMb startGame() {
      MainMb main = FlowUi.Start();
      main.StartNewGame(ImmutableArray.Create<IConfig>(GameDifficultyConfig.Normal(), new RandomSeedConfig("seed")), ImmutableArray<System.Type>.Empty);
      return main;
    }

    [Fact]
    public void ExitToMainMenuWithoutPlayLeavesAtOnce() {
      MainMb main = startGame();
      Assert.False(FlowUi.IsShown("New game"));
      FlowUi.Press(KeyCode.Escape);
      FlowUi.Click("Exit to main menu");
      Assert.True(main.GameConfigs.IsDefault);
      Assert.True(FlowUi.IsShown("New game"));
    }

    [Fact]
    public void ExitToMainMenuAfterPlayAsksFirst() {
      MainMb main = startGame();
      // Ten frames of play come before the exit, and with them the exit must show the confirmation
      // question instead of leaving at once.
      FlowUi.Frames(10);
      FlowUi.Press(KeyCode.Escape);
      FlowUi.Click("Exit to main menu");
      Assert.True(FlowUi.IsShown(Tr.QuitGame__ConfirmationQuestion.TranslatedString));
      Assert.False(main.GameConfigs.IsDefault);
      FlowUi.Click("Quit game");
      Assert.True(main.GameConfigs.IsDefault);
      Assert.False(FlowUi.IsShown(Tr.QuitGame__ConfirmationQuestion.TranslatedString));
    }

    [Fact]
    public void MenuKeyOpensAndClosesTheMenu() {
      startGame();
      FlowUi.Press(KeyCode.Escape);
      Assert.True(FlowUi.IsShown("Exit to main menu"));
      FlowUi.Press(KeyCode.Escape);
      Assert.False(FlowUi.IsShown("Exit to main menu"));
    }
  }
}
