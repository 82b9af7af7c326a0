/*
 * Tests MainSettingsView tab by tab: video, audio, general and controls, checking that changes
 * take effect at once or on Apply and are still there after a restart. Each test instance resets
 * the scene, points persistentDataPath at a new random folder under the temp path and opens a
 * view. After restart, open must be called again before find, click or kbFields, since m_view is
 * cleared. Key bindings are reached as the CustomInputField list in view order and set by a click
 * followed by a key press and release fed through InputUpdate.
 */
using System;
using System.IO;
using System.Linq;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.SaveGame;
using Brarario.Unity;
using Brarario.Unity.Audio;
using Brarario.Unity.InputControl;
using Brarario.Unity.InputControl.GameMenu;
using Brarario.Unity.InputControl.Messages;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;
using Brarario.Unity.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BrararioTests.Flow;
using Xunit;

namespace BrararioTests.Settings {
  public class SettingsTests {
    private MainSettingsView m_view;

    public SettingsTests() {
      StandInHost.Reset();
      Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      open();
    }

    [Fact]
    public void Video_choice_is_applied_and_applied_again_after_restart() {
      find<Dropdown>("VideoSettings__Resolution").value = 0;
      find<Dropdown>("VideoSettings__Quality").value = 1;
      StandInHost.RunFrame();
      // Both dropdown choices are applied within one frame; resolution index 0 gives 1280 x 720.
      Assert.Equal((1280, 720), (Screen.width, Screen.height));

      restart();
      // Screen and quality are set to other values after the restart, so ApplyStored must bring
      // back the stored 1280 x 720 and level 1.
      Screen.SetResolution(1920, 1080, true);
      QualitySettings.SetQualityLevel(3);
      RenderingSetting.ApplyStored();
      open();
      Assert.Equal((1280, 720, 1), (Screen.width, Screen.height, QualitySettings.GetQualityLevel()));
      Assert.Equal(0, find<Dropdown>("VideoSettings__Resolution").value);
      Assert.Equal(1, find<Dropdown>("VideoSettings__Quality").value);
    }

    [Fact]
    public void Audio_slider_sets_volume_plays_test_sound_and_holds() {
      click("AudioTabBtn");
      find<Slider>("EffectsGroup").value = 0.5f;
      find<Slider>("Weather").value = 0.5f;
      // Only the test sound plays, once, at 0.25: Weather 0.5 times EffectsGroup 0.5, with Master
      // left at 1.
      Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), x => x.PlayCount == 1 && x.volume == 0.25f);

      restart();
      open();
      click("AudioTabBtn");
      Assert.Equal(0.5f, find<Slider>("Weather").value);
      Assert.Equal(1f, find<Slider>("Master").value);
    }

    [Fact]
    public void General_values_are_written_at_once_and_shown_again() {
      // Tutorial progress is stored first so Reset has something to clear.
      PlayerPrefs.SetInt(TutorialProgressCleaner.PROGRESS_KEY, 3);
      click("GeneralTabBtn");
      // Index 3 of the autosave options is 20 minutes, and it is written without any Apply.
      find<Dropdown>("Autosave").value = 3;
      Toggle[] toggles = m_view.GameObject.GetComponentsInChildren<Toggle>();
      // The first toggle is EnableMods and the second starts on; after both clicks, the restart
      // reads EnableMods and DisableAnonymousErrorLogs as true, so the second toggle shows the
      // inverse of that setting.
      Assert.True(toggles[1].isOn);
      click(toggles[0]);
      click(toggles[1]);
      click("Reset");
      Assert.Equal(20, GlobalPlayerPrefs.AutosaveIntervalMins);
      Assert.False(PlayerPrefs.HasKey(TutorialProgressCleaner.PROGRESS_KEY));
      // With the progress cleared, Reset has nothing left to clear and is disabled.
      Assert.False(find<Button>("Reset").interactable);

      restart();
      Assert.True(GlobalPlayerPrefs.EnableMods);
      Assert.True(GlobalPlayerPrefs.DisableAnonymousErrorLogs);
      open();
      click("GeneralTabBtn");
      toggles = m_view.GameObject.GetComponentsInChildren<Toggle>();
      Assert.Equal(3, find<Dropdown>("Autosave").value);
      Assert.Equal((true, false), (toggles[0].isOn, toggles[1].isOn));
    }

    [Fact]
    public void General_unknown_stored_interval_shows_default_and_wrong_index_changes_nothing() {
      // 7 is not among the autosave options, so the dropdown shows the default index while the
      // stored value is left alone.
      GlobalPlayerPrefs.AutosaveIntervalMins = 7;
      open();
      click("GeneralTabBtn");
      Assert.Equal(SaveManager.AUTOSAVE_OPTIONS_DEFAULT_INDEX, find<Dropdown>("Autosave").value);

      TextWriter stdout = Console.Out;
      var log = new StringWriter();
      Console.SetOut(log);
      // An index equal to the option count is one past the end; the log names index 6, so there
      // are six options, and the stored 7 stays.
      find<Dropdown>("Autosave").onValueChanged.Invoke(SaveManager.AUTOSAVE_OPTIONS_MINUTES.Length);
      Console.SetOut(stdout);
      Assert.Contains("Wrong autosave index 6", log.ToString());
      Assert.Equal(7, GlobalPlayerPrefs.AutosaveIntervalMins);
    }

    [Fact]
    public void Controls_rebind_and_clear_hold_after_apply_and_restart() {
      click("ControlsTabBtn");
      CustomInputField[] fields = kbFields();
      bind(fields[0], KeyCode.P);
      // Field 0 keeps Esc after P is pressed on it, so it does not take the new key.
      Assert.Equal("Esc", fields[0].text);
      bind(fields[4], KeyCode.P);
      // A right click clears a binding; field 2 is the screenshot shortcut, whose primary key is
      // found empty after the restart.
      click(fields[2], PointerEventData.InputButton.Right);
      Assert.Equal("", fields[2].text);
      click("Apply");
      Assert.False(find<Button>("Apply").interactable);

      restart();
      open();
      click("ControlsTabBtn");
      Assert.Equal("P", kbFields()[4].text);
      Assert.True(ShortcutsStorage.Current.TakeScreenshot.Primary.IsEmpty);
    }

    [Fact]
    public void Controls_conflict_rules() {
      click("ControlsTabBtn");
      CustomInputField[] fields = kbFields();
      // Same category: both in General.
      assertConflict(true, fields[1], KeyCode.F12);
      // Different categories, General is not exclusive with Game.
      assertConflict(true, fields[4], KeyCode.F12);
      // Game and MapEditor are mutually exclusive: Space is also PauseGame's.
      assertConflict(false, fields[8], KeyCode.Space);
      // FastCamera ignores conflicts with other categories, not with its own.
      assertConflict(false, fields[6], KeyCode.F12);
      assertConflict(true, fields[6], KeyCode.Space);
    }

    [Fact]
    public void Controls_escape_cancels_and_keys_commit_on_release() {
      click("ControlsTabBtn");
      CustomInputField field = kbFields()[4];
      // Escape while the field waits for a key cancels the wait and keeps Space; a later P press
      // and release then changes nothing, and Apply stays disabled.
      click(field);
      Input.SetKey(KeyCode.Escape, true);
      m_view.InputUpdate();
      Input.SetKey(KeyCode.Escape, false);
      Assert.Equal("Space", field.text);
      Input.SetKey(KeyCode.P, true);
      m_view.InputUpdate();
      Input.SetKey(KeyCode.P, false);
      m_view.InputUpdate();
      Assert.Equal("Space", field.text);
      Assert.False(find<Button>("Apply").interactable);

      click(field);
      Input.SetKey(KeyCode.LeftControl, true);
      m_view.InputUpdate();
      Input.SetKey(KeyCode.S, true);
      m_view.InputUpdate();
      // While keys are held the field shows the combination with a trailing "...", and it is
      // committed only when a key is released.
      Assert.Equal("Left Control + S ...", field.text);
      Input.SetKey(KeyCode.S, false);
      m_view.InputUpdate();
      Assert.Equal("Left Control + S", field.text);
      Assert.True(find<Button>("Apply").interactable);
    }

    [Fact]
    public void Controls_restore_defaults_is_kept() {
      click("ControlsTabBtn");
      bind(kbFields()[4], KeyCode.P);
      click("Apply");
      // Restore resets field 4, the PauseGame shortcut, and stores the defaults at once, so Apply
      // stays disabled and Space is read back after the restart.
      click("Restore");
      Assert.Equal("Space", kbFields()[4].text);
      Assert.False(find<Button>("Apply").interactable);

      restart();
      Assert.Equal("Space", ShortcutsStorage.Current.PauseGame.Primary.ToString());
    }

    [Fact]
    public void InGame_rebound_menu_key_opens_the_menu_and_closes_its_settings() {
      click("ControlsTabBtn");
      bind(kbFields()[1], KeyCode.F10);
      click("Apply");
      // The game starts in the same data folder so it reads the shortcuts applied above, where
      // field 1, the menu key, was rebound to F10.
      MainMb main = FlowUi.Start(Application.persistentDataPath);
      main.StartNewGame(ImmutableArray.Create<IConfig>(GameDifficultyConfig.Normal()), ImmutableArray<Type>.Empty);
      FlowUi.Press(KeyCode.F10);
      FlowUi.Click("Settings");
      Assert.True(FlowUi.IsShown("Resolution"));
      // With the settings open, the menu key closes only the settings and leaves the in-game menu
      // shown.
      FlowUi.Press(KeyCode.F10);
      Assert.False(FlowUi.IsShown("Resolution"));
      Assert.True(FlowUi.IsShown("Exit to main menu"));
    }

    /// <summary>
    /// A conflict is read from Apply: it stays disabled when the new key clashes. Discard then
    /// undoes the binding so each check starts from the defaults.
    /// </summary>
    private void assertConflict(bool isConflict, CustomInputField field, KeyCode key) {
      bind(field, key);
      Assert.Equal(!isConflict, find<Button>("Apply").interactable);
      click("Discard");
    }

    private void bind(CustomInputField field, KeyCode key) {
      click(field);
      Input.SetKey(key, true);
      m_view.InputUpdate();
      Input.SetKey(key, false);
      m_view.InputUpdate();
    }

    private CustomInputField[] kbFields() => m_view.GameObject.GetComponentsInChildren<CustomInputField>();

    private void open() {
      m_view?.Hide();
      // The previous view is hidden before a new one is built and shown, and the coroutine helper
      // gets its own GameObject.
      m_view = new MainSettingsView(new GameObject("Coroutines").AddComponent<CoroutineHelper>(), new TutorialProgressCleaner(), RenderingSetting.All);
      m_view.BuildUi(new UiBuilder(new AudioDb()));
      m_view.Show();
    }

    /// <summary>
    /// Drops the scene and makes PlayerPrefs and the shortcuts read their files again.
    /// </summary>
    private void restart() {
      StandInHost.Reset();
      m_view = null;
      string path = Application.persistentDataPath;
      Application.persistentDataPath = path + "-elsewhere";
      // The path is changed only around these two accesses; HasKey with an empty key and the
      // discarded Current are kept for the reading they cause, not for a value.
      PlayerPrefs.HasKey("");
      _ = ShortcutsStorage.Current;
      Application.persistentDataPath = path;
    }

    /// <summary>
    /// Searches inactive children too and returns the first match in hierarchy order, throwing when
    /// there is none.
    /// </summary>
    private T find<T>(string name) where T : Component =>
      m_view.GameObject.GetComponentsInChildren<T>(true).First(x => x.name == name);

    private void click(string name) => click(find<Transform>(name));

    /// <summary>
    /// Calls every click handler on the target directly with the chosen button, so right clicks can
    /// be sent as well as left ones.
    /// </summary>
    private static void click(Component target, PointerEventData.InputButton button = PointerEventData.InputButton.Left) {
      foreach (IPointerClickHandler handler in target.gameObject.GetComponents<IPointerClickHandler>()) {
        handler.OnPointerClick(new PointerEventData { button = button });
      }
    }
  }
}
