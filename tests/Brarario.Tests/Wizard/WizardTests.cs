/*
 * Tests the new-game wizard, both end to end through the menu flow and tab by tab on isolated
 * tabs. In the end-to-end test, clicks and typed text drive the menus, and the assertions read the
 * configs handed to the main behaviour at launch. The isolated tests host each tab in its own tabs
 * container, find widgets by GameObject name and index, and set their values directly. Map data is
 * loaded from the test output's Data/Maps folder.
 */
using System;
using System.IO;
using System.Linq;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Map;
using Brarario.Core.Messages.Goals;
using Brarario.Core.Products;
using Brarario.Core.Terrain.Generation;
using Brarario.Unity;
using Brarario.Unity.Audio;
using Brarario.Unity.MainMenu.Wizard;
using Brarario.Unity.UiFramework.Components.Tabs;
using Brarario.Unity.UserInterface;
using BrararioTests.Flow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BrararioTests.Wizard {
  public class WizardTests {
    /// <summary>
    /// The first preset; the difficulty tab starts on it, and the tests compare against it by
    /// reference.
    /// </summary>
    private static readonly GameDifficultyConfig EASY = GameDifficultyConfig.AllPresets.First();

    private readonly UiBuilder m_builder;

    public WizardTests() {
      StandInHost.Reset();
      m_builder = new UiBuilder(new AudioDb());
    }

    private static StaticIslandMapPreviewData[] maps() =>
      StaticIslandMapPreviewData.LoadAll(Path.Combine(AppContext.BaseDirectory, "Data", "Maps")).ToArray();

    private T addTab<T>(T tab) where T : Tab {
      m_builder.NewTabsContainer(900, 700, m_builder.MainCanvas).AddTab(TrCore.NewGameWizard__Title, null, tab);
      return tab;
    }

    /// <summary>
    /// Matches components by GameObject name in GetComponentsInChildren order, which includes the
    /// parent itself; ElementAt throws when there are fewer matches than index + 1.
    /// </summary>
    private static T find<T>(GameObject parent, string name, int index = 0) where T : Component =>
      parent.GetComponentsInChildren<T>().Where(x => x.name == name).ElementAt(index);

    [Fact]
    public void Launch_starts_the_game_with_the_chosen_map_difficulty_seed_and_options() {
      MainMb main = FlowUi.Start();
      FlowUi.Click("New game");
      FlowUi.Click("Btn");
      FlowUi.Click("Difficulty");
      FlowUi.Click("Hard");
      FlowUi.Frames(1);
      // Picks the last dropdown that is active in the hierarchy after a frame has let the options
      // view show; changing its value moves the config away from the Hard preset.
      UnityEngine.Object.FindObjectsOfType<Dropdown>().Last(x => x.gameObject.activeInHierarchy).value = 1;
      FlowUi.Type("SaveNameInput", "my seed");
      FlowUi.Click("Options");
      FlowUi.Frames(1);
      FlowUi.Click("Launch");

      Assert.Equal("RockyHighlands", main.GameConfigs.OfType<StaticIslandMapProviderConfig>().Single().MapName);
      Assert.Equal(25, main.GameConfigs.OfType<IslandMapDifficultyConfig>().Single().CellHeightsBias);
      GameDifficultyConfig difficulty = main.GameConfigs.OfType<GameDifficultyConfig>().Single();
      // Editing a value after picking Hard turns the preset into "Custom" while keeping the other
      // values.
      Assert.Equal(("Custom", 125, true), (difficulty.Preset, difficulty.FuelConsumption, difficulty.QuickRepair));
      Assert.Equal("my seed", main.GameConfigs.OfType<RandomSeedConfig>().Single().Seed);
      Assert.True(main.GameConfigs.OfType<TutorialsConfig>().Single().AreTutorialsEnabled);
      Assert.Equal(typeof(MapCellTerrainChunkGenerator).AssemblyQualifiedName, main.GameConfigs.OfType<TerrainGeneratorConfig>().Single().GeneratorType);
      Assert.Equal(typeof(StaticIslandMapProvider).AssemblyQualifiedName, main.GameConfigs.OfType<IslandMapGeneratorConfig>().Single().ProviderType);
      Assert.False(FlowUi.IsShown("New game"));
    }

    [Fact]
    public void GetConfig_returns_the_shared_preset_while_values_equal_one_else_a_custom_copy() {
      var tab = addTab(new DifficultySelectionTab());
      Assert.Same(EASY, tab.GetConfig());

      // The second dropdown named "Dropdown" is the fuel consumption selector.
      Dropdown fuel = find<Dropdown>(tab.GameObject, "Dropdown", 1);
      fuel.value = 0;
      GameDifficultyConfig custom = tab.GetConfig();
      Assert.Equal(("Custom", 50), (custom.Preset, custom.FuelConsumption));
      // The preset keeps 75, so the custom config is a separate object and not an edited preset.
      Assert.Equal(75, EASY.FuelConsumption);

      fuel.value = 1;
      // Index 1 restores the preset's fuel value, so GetConfig hands back the shared instance
      // again.
      Assert.Same(EASY, tab.GetConfig());
    }

    [Fact]
    public void Preset_button_lights_while_the_config_equals_it() {
      var tab = addTab(new DifficultySelectionTab());
      Text easyText = find<Text>(find<Button>(tab.GameObject, "DifficultyBtn").gameObject, "Text");
      // The second preset button's text colour serves as the lit colour. RenderUpdate must run
      // after each change for the colours to follow the config.
      Color lit = find<Text>(find<Button>(tab.GameObject, "DifficultyBtn", 1).gameObject, "Text").color;
      tab.RenderUpdate(default);
      Assert.NotEqual(lit, easyText.color);

      find<Dropdown>(tab.GameObject, "Dropdown").value = 0;
      tab.RenderUpdate(default);
      Assert.Equal(lit, easyText.color);

      find<Dropdown>(tab.GameObject, "Dropdown").value = 2;
      tab.RenderUpdate(default);
      Assert.NotEqual(lit, easyText.color);
    }

    [Fact]
    public void An_empty_seed_falls_back_to_the_fixed_seed() {
      var tab = addTab(new DifficultySelectionTab());
      find<InputField>(tab.GameObject, "SaveNameInput").text = "";
      // An empty seed field yields the fixed seed "BraraRio seed" rather than an empty seed.
      Assert.Equal("BraraRio seed", tab.GetSeedConfig().Seed);
    }

    [Fact]
    public void Clicking_the_selected_map_keeps_its_edited_settings() {
      var tab = addTab(new MapSelectionTab(Brarario.Collections.ImmutableCollections.ImmutableArray.Create(maps())));
      find<Dropdown>(tab.GameObject, "Dropdown").value = 0;
      // Clicking the first map button, the map already selected, keeps the edited bias of -50.
      // Clicking the second map loads its own settings.
      find<Button>(tab.GameObject, "Btn").onClick.Invoke();
      Assert.Equal(-50, tab.GetDifficultyConfig().CellHeightsBias);

      find<Button>(tab.GameObject, "Btn", 1).onClick.Invoke();
      Assert.Equal(("RockyHighlands", 25), (tab.GetMapConfig().MapName, tab.GetDifficultyConfig().CellHeightsBias));
    }

    [Theory]
    [InlineData(1234567, "1,200k")]
    [InlineData(156000, "150k")]
    [InlineData(45678, "45k")]
    [InlineData(999, "0k")]
    public void ResourceItem_shows_thousands_coarsened_by_size(long quantity, string expected) {
      var item = new MapDetail.ResourceItem(m_builder);
      item.SetData(new ProductProto.ID("Product_IronOre"), new QuantityLarge(quantity));
      Assert.Equal(expected, find<Text>(item.GameObject, "Title").text);
    }

    [Fact]
    public void Zoom_follows_the_wheel_between_fit_to_window_and_twice_the_size() {
      // A fixed resolution and a centred mouse make the fit-to-window scale and the zoom anchor
      // deterministic.
      Screen.SetResolution(1920, 1080, true);
      var view = new MapZoomView();
      view.BuildUi(m_builder);
      view.SetMapAndShow(maps()[0]);
      Transform image = find<RectTransform>(view.GameObject, "Image");
      Input.SetMousePosition(new Vector3(960, 540, 0));
      // Applies one wheel step in InputUpdate and then clears the axis so later frames add no more
      // zoom. The 300 render frames let the animated scale settle before it is read.
      float zoomAfter(float wheel) {
        Input.SetAxis("MouseScroll", wheel);
        view.InputUpdate();
        Input.SetAxis("MouseScroll", 0);
        for (int i = 0; i < 300; i++) {
          view.RenderUpdate(default);
        }
        return image.localScale.x;
      }

      // A large wheel value in either direction hits the clamp: 2 at most, and at least (1920 -
      // 200) / 2048 ≈ 0.84, checked to two decimals.
      Assert.Equal(2f, zoomAfter(10), 2);
      Assert.Equal((1920 - 200) / 2048f, zoomAfter(-10), 2);
    }
  }
}
