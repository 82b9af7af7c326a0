/*
 * Runs the new-game wizard: a fixed-size window with three tabs, for map, difficulty and options,
 * above a bottom bar of navigation buttons. On each frame, RenderUpdate shows only the buttons
 * that belong to the visible tab, so several buttons can share the same left or right slot. The
 * launch button collects configs from all three tabs and adds fixed terrain and island-map
 * generator configs. It then picks the mod types and hands everything to the controller's
 * StartNewGame. Render and sync updates go to the tabs container after the base window's own
 * update.
 */
using System;
using Brarario;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Map;
using Brarario.Core.Terrain.Generation;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;

namespace Brarario.Unity.MainMenu.Wizard
{
    internal class NewGameWizardView : WindowView
    {
        public const int WINDOW_WIDTH = 900;
        public const int OPTIMAL_HEIGHT = 760;

        private readonly MainMenuController m_controller;
        private TabsContainer m_tabsContainer;

        private readonly MapSelectionTab m_mapSelectionTab;
        private readonly DifficultySelectionTab m_difficultySelectionTab;
        private readonly OptionsTab m_optionsTab;

        private Btn m_gameDiffNextBtn;
        private Btn m_newGameBtn;
        private Btn m_backBtn;
        private Btn m_optionsBtn;
        private Btn m_gameDiffPrevBtn;

        internal NewGameWizardView(
            MainMenuController controller,
            ImmutableArray<StaticIslandMapPreviewData> maps) : base("NewGameWizardView", FooterStyle.None, false)
        {
            m_controller = controller;
            m_mapSelectionTab = new MapSelectionTab(maps);
            m_difficultySelectionTab = new DifficultySelectionTab();
            m_optionsTab = new OptionsTab(controller.Main);
            // The height is clipped each time the window starts showing, so the 760 optimal height
            // can shrink to fit the current screen.
            OnShowStart += () =>
            {
                ClipWindowHeightToScreenSize(WINDOW_WIDTH, OPTIMAL_HEIGHT);
            };
        }

        protected override void BuildWindowContent()
        {
            SetTitle(TrCore.NewGameWizard__Title);
            Vector2 containerSize = new Vector2(WINDOW_WIDTH, OPTIMAL_HEIGHT);
            SetContentSize(containerSize);
            PositionSelfToCenter(true);
            IconStyle mapSelectionIcon = new IconStyle("Assets/Unity/UserInterface/Toolbar/WorldMap.svg", this.Style.Global.DefaultPanelTextColor);
            IconStyle difficultyIcon = new IconStyle("Assets/Unity/UserInterface/General/Tradable128.png", this.Style.Global.DefaultPanelTextColor);
            IconStyle optionsIcon = new IconStyle("Assets/Unity/UserInterface/General/Working128.png", this.Style.Global.DefaultPanelTextColor);
            // Height of the bottom bar, also used as the tabs' bottom offset so the tabs end where
            // the bar begins; with WINDOW_WIDTH at 900 this gives 55.
            int height = NewGameWizardView.WINDOW_WIDTH >= 1260 ? 75 : 55;

            m_tabsContainer = this.Builder.NewTabsContainer(BrararioMath.RoundToInt(containerSize.x), BrararioMath.RoundToInt(containerSize.y), GetContentPanel())
                .AddTab(TrCore.NewGameWizard__MapSelection, mapSelectionIcon, m_mapSelectionTab)
                .AddTab(TrCore.NewGameWizard__Difficulty, difficultyIcon, m_difficultySelectionTab)
                .AddTab(Tr.Options, optionsIcon, m_optionsTab)
                .PutTo(GetContentPanel(), Offset.Bottom(height));

            // The bar is docked to the bottom of the content panel and fills the strip that the
            // tabs leave free.
            Panel buttonsPanel = this.Builder.NewPanel("BottomButtonsPanel").SetBackground((ColorRgba)0x313131).PutToBottomOf(GetContentPanel(), height);

            // Next to difficulty button
            this.m_gameDiffNextBtn = this.Builder.NewBtnPrimaryBig("GameDifficulty")
                .SetText(TrCore.NewGameWizard__Difficulty)
                .SetIcon("Assets/Unity/UserInterface/General/Next.svg", 16.Vector2(), true)
                .OnClick(() => this.m_tabsContainer.SwitchToTab(this.m_difficultySelectionTab));
            // Each button is sized to its optimal size plus 20 by 5 of padding and placed 20 units
            // from its edge. Buttons on the same side overlap and rely on RenderUpdate to show one
            // at a time.
            this.m_gameDiffNextBtn.PutToRightMiddleOf(buttonsPanel, this.m_gameDiffNextBtn.GetOptimalSize() + new Vector2(20f, 5f), Offset.Right(20f));

            // Back to difficulty button
            this.m_gameDiffPrevBtn = this.Builder.NewBtnGeneralBig("GameDifficulty")
                .SetText(TrCore.NewGameWizard__Difficulty)
                .SetIcon("Assets/Unity/UserInterface/General/Return.svg", 16.Vector2(), false)
                .OnClick(() => this.m_tabsContainer.SwitchToTab(this.m_difficultySelectionTab));
            this.m_gameDiffPrevBtn.PutToLeftMiddleOf(buttonsPanel, this.m_gameDiffPrevBtn.GetOptimalSize() + new Vector2(20f, 5f), Offset.Left(20f));

            //Options Game button
            this.m_optionsBtn = this.Builder.NewBtnPrimaryBig("Options")
                .SetText(Tr.Options)
                .SetIcon("Assets/Unity/UserInterface/General/Next.svg", 16.Vector2(), true)
                .OnClick(() => this.m_tabsContainer.SwitchToTab(this.m_optionsTab));
            this.m_optionsBtn.PutToRightMiddleOf(buttonsPanel, this.m_optionsBtn.GetOptimalSize() + new Vector2(20f, 5f), Offset.Right(20f));

            //Start Game button
            this.m_newGameBtn = this.Builder.NewBtnPrimaryBig("LaunchNewGame")
                .SetText(TrCore.NewGameWizard__Launch)
                .OnClick(this.onStartGameClick);
            this.m_newGameBtn.PutToRightMiddleOf(buttonsPanel, this.m_newGameBtn.GetOptimalSize() + new Vector2(20f, 5f), Offset.Right(20f));

            //Back to map selection button
            this.m_backBtn = this.Builder.NewBtnGeneralBig("MapSelection")
                .SetText(TrCore.NewGameWizard__MapSelection)
                .SetIcon("Assets/Unity/UserInterface/General/Return.svg", 16.Vector2(), false)
                .OnClick(() => this.m_tabsContainer.SwitchToTab(this.m_mapSelectionTab));
            this.m_backBtn.PutToLeftMiddleOf(buttonsPanel, this.m_backBtn.GetOptimalSize() + new Vector2(20f, 5f), Offset.Left(20f));
        }

        /// <summary>
        /// Mods come from the options tab's toggles when extra mods exist; otherwise the mod types
        /// of every ExtraMods entry are used.
        /// </summary>
        private void onStartGameClick()
        {
            // Use selected mods.
            ImmutableArray<Type> modTypes = m_optionsTab.AreModsAvailable
                ? m_optionsTab.GetSelectedMods()
                : m_controller.Main.ExtraMods.Map(x => x.ModType);

            // The configs come from the difficulty, map and options tabs; the map tab supplies
            // both a map config and a difficulty config.
            m_controller.StartNewGame(
                ImmutableArray.Create<IConfig>(
                m_difficultySelectionTab.GetConfig(),
                m_mapSelectionTab.GetMapConfig(),
                m_mapSelectionTab.GetDifficultyConfig(),
                m_difficultySelectionTab.GetSeedConfig(),
                m_optionsTab.GetTutorialsConfig(),
                // Force usage of our own custom terrain generator.
                new TerrainGeneratorConfig(typeof (MapCellTerrainChunkGenerator)),
                new IslandMapGeneratorConfig(typeof (StaticIslandMapProvider))), modTypes);
        }

        /// <summary>
        /// Returns false unconditionally.
        /// </summary>
        public bool InputUpdate()
        {
            return false;
        }

        public override void RenderUpdate(GameTime gameTime)
        {
            // On the map tab the bar shows the forward-to-difficulty button. On the difficulty tab
            // it shows back to map and forward to options. On the options tab it shows back to
            // difficulty and launch. With one tab visible, each side shows at most one button.
            this.m_gameDiffNextBtn.SetVisibility(this.m_mapSelectionTab.IsVisible);
            this.m_gameDiffPrevBtn.SetVisibility(this.m_optionsTab.IsVisible);
            this.m_newGameBtn.SetVisibility(this.m_optionsTab.IsVisible);
            this.m_backBtn.SetVisibility(this.m_difficultySelectionTab.IsVisible);
            this.m_optionsBtn.SetVisibility(this.m_difficultySelectionTab.IsVisible);

            // The base window updates before the tabs container, and SyncUpdate keeps the same
            // order.
            base.RenderUpdate(gameTime);
            this.m_tabsContainer.RenderUpdate(gameTime);
        }

        public override void SyncUpdate(GameTime gameTime)
        {
            base.SyncUpdate(gameTime);
            this.m_tabsContainer.SyncUpdate(gameTime);
        }
    }
}
