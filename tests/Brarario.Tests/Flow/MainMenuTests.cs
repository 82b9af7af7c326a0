/*
 * Checks the main menu that FlowUi.Start opens before any game: its buttons are shown, and
 * clicking them quits, shows and dismisses the credits, or opens a link. Outcomes are read through
 * static Application events: quitting for Quit game, and the logged line for the link, which must
 * read "Application.OpenURL: " followed by the view's URL.
 */
using System;
using Brarario.Unity.MainMenu;
using UnityEngine;
using Xunit;

namespace BrararioTests.Flow {
  public class MainMenuTests {
    [Fact]
    public void MainMenuOpensWithItsButtons() {
      FlowUi.Start();
      foreach (string label in new[] { "Continue", "New game", "Load game", "Settings", "Patch notes", "Credits", "Quit game", "Report an issue", "Join Discord" }) {
        Assert.True(FlowUi.IsShown(label), label);
      }
    }

    [Fact]
    public void QuitQuits() {
      FlowUi.Start();
      bool quit = false;
      Action onQuit = () => quit = true;
      Application.quitting += onQuit;
      FlowUi.Click("Quit game");
      // The handler is removed before the assertion so it does not stay on the static event for
      // later tests.
      Application.quitting -= onQuit;
      Assert.True(quit);
    }

    [Fact]
    public void CreditsOpensAndDismissCloses() {
      FlowUi.Start();
      FlowUi.Click("Credits");
      Assert.True(FlowUi.IsShown(Brarario.Unity.Tr.Credits__Text.TranslatedString));
      FlowUi.Click("Dismiss");
      Assert.False(FlowUi.IsShown(Brarario.Unity.Tr.Credits__Text.TranslatedString));
    }

    [Fact]
    public void SideButtonOpensItsUrl() {
      FlowUi.Start();
      string logged = null;
      Application.LogCallback onLog = (message, _, _) => logged = message;
      Application.logMessageReceived += onLog;
      FlowUi.Click("Join Discord");
      Application.logMessageReceived -= onLog;
      Assert.Equal("Application.OpenURL: " + MainMenuView.DISCORD_URL, logged);
    }
  }
}
