/*
 * Shows a centered settings window with four tabs (video, audio, controls and miscellaneous) in a
 * tab container, above a bottom button panel. The constructor creates the tabs with their
 * dependencies, and BuildWindowContent lays them out. Render and sync updates are passed to the
 * container, and input is passed only to the controls tab.
 */
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Unity.InputControl.Messages;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using Brarario.Unity.UserInterface;
using Brarario.Unity.Utils;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu {
    internal class MainSettingsView :WindowView {

        private TabsContainer m_tabsContainer;
        private readonly GeneralTab m_generalTab;
        private readonly VideoTab m_videoTab;
        private readonly AudioTab m_audioTab;
        private readonly ControlsTab m_controlsTab;
        /// <summary>
        /// Created in BuildWindowContent and null before that. It is public so that other code can
        /// reach the bottom button strip.
        /// </summary>
        public Panel BottomPanel;

        internal MainSettingsView(CoroutineHelper coroutineHelper, ITutorialProgressCleaner progressCleaner, ImmutableArray<RenderingSetting> renderingSettings) : base("MainSettingsView") {
            m_generalTab = new GeneralTab(progressCleaner);
            m_videoTab = new VideoTab(coroutineHelper, renderingSettings);
            m_audioTab = new AudioTab();
            // The controls tab is given this view itself, not a separate dependency.
            m_controlsTab = new ControlsTab(this);
        }

        protected override void BuildWindowContent() {
            var height = 750;
            var width = 800f;
            var size = new Vector2(width, height);

            SetTitle(Tr.Settings_Title);
            SetContentSize(size);
            PositionSelfToCenter();

            var btnsPanelHeight = 55;
            BottomPanel = Builder.NewPanel("BottomButtonsPanel")
                .SetBackground(Style.SaveLoad.BottomBtnsHolderBg)
                .PutToBottomOf(GetContentPanel(), btnsPanelHeight);

            // The Offset.Bottom of btnsPanelHeight (55) makes the tabs end above the bottom panel.
            // The order of the AddTab calls sets the tab order, with video first and miscellaneous
            // last.
            m_tabsContainer = Builder.NewTabsContainer(width.RoundToInt(), size.y.RoundToInt(), GetContentPanel())
                .AddTab(Tr.VideoSettings_Title, Style.Statistics.VideoSettingsIcon, 
                    m_videoTab)
                .AddTab(Tr.AudioSettings_Title, Style.Statistics.AudioSettingsIcon, 
                    m_audioTab)
                .AddTab(Tr.ControlsSettings_Title, Style.Statistics.ControlsSettingsIcon, 
                    m_controlsTab)
                .AddTab(Tr.MiscellaneousSettings_Title, Style.Statistics.GeneralSettingsIcon, 
                    m_generalTab)
                .PutTo(GetContentPanel(), Offset.Bottom(btnsPanelHeight));
            // Runs each time the window starts showing, so the 800×750 content is clipped to the
            // screen size at that moment.
            OnShowStart += () => {
                  ClipWindowHeightToScreenSize(width, height); 
            };
        }

        public bool InputUpdate() {
            if (m_controlsTab.IsVisible) {
                m_controlsTab.InputUpdate();
            }
            // Returns false whether or not the controls tab handled any input.
            return false;
        }
        public override void RenderUpdate(GameTime gameTime)
        {
            base.RenderUpdate(gameTime);
            // m_tabsContainer is set only in BuildWindowContent, so these updates need the window
            // content to be built first.
            m_tabsContainer.RenderUpdate(gameTime);
        }
        public override void SyncUpdate(GameTime gameTime)
        {
            base.SyncUpdate(gameTime);
            m_tabsContainer.SyncUpdate(gameTime);
        }
    }
}
