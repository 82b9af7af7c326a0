/*
 * Builds the in-game pause menu as a vertical stack of buttons and routes each click to the
 * controller, to the close action passed in, or to leaving the game. Exiting to the main menu and
 * quitting share one confirmation dialog. Each of those two buttons first asks the save manager
 * whether leaving without saving is allowed. If it is not, the button records which of the two was
 * pressed and shows the dialog, and onQuitConfirmed reads that record on confirm.
 */
using System;
using Brarario;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.SaveGame;
using Brarario.Localization;
using Brarario.Unity.MainMenu;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class GameMenuView : WindowView
    {
        private readonly GameMenuController m_controller;
        private readonly GameDifficultyConfig m_difficultyConfig;
        private readonly RandomProvider m_randomProvider;
        private readonly ISaveManager m_saveManager;
        private readonly IMain m_main;
        private readonly Action m_onCloseAction;
        private StackContainer m_itemsContainer;
        private QuitGameConfirmDialog m_quitConfirmDialog;
        private bool m_quitGameClicked;

        internal GameMenuView(
            GameMenuController controller,
            GameDifficultyConfig difficultyConfig,
            RandomProvider randomProvider,
            ISaveManager saveManager,
            IMain main,
            Action onCloseAction) : base("GameMenu", FooterStyle.Round, true)
        {
            this.m_difficultyConfig = difficultyConfig;
            this.m_randomProvider = randomProvider;
            this.m_saveManager = saveManager;
            m_main = main;
            this.m_onCloseAction = onCloseAction;
            this.m_controller = controller.CheckNotNull("Fix it!");
        }

        protected override void BuildWindowContent()
        {
            // The container must exist before setupButtons, because addButton appends every button
            // to it.
            this.m_itemsContainer = this.Builder.NewStackContainer("Items")
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                .PutTo(this.GetContentPanel());
            this.m_quitConfirmDialog = new QuitGameConfirmDialog(this.Builder, this.onQuitConfirmed);
            this.setupButtons();
            // Sizing comes after the buttons are appended so the dynamic height covers all seven
            // of them; the width stays fixed at 280.
            this.SetContentSize(280f, this.m_itemsContainer.GetDynamicHeight());
            this.PositionSelfToCenter();
        }

        /// <summary>
        /// Returns true only when the dialog was open and this call hid it, so the caller can tell
        /// whether anything was closed.
        /// </summary>
        public bool CloseQuitDialogIfDisplayed()
        {
            if (this.m_quitConfirmDialog.IsVisible())
            {
                this.m_quitConfirmDialog.Hide();
                return true;
            }
            return false;
        }

        private void setupButtons()
        {
            // The second argument adds space below a button on top of the shared offset: 10 after
            // Continue, none between Save and Load so they sit together, then 10 after Load,
            // Settings and Patch notes.
            this.addButton(Tr.Menu__Continue, 10f, this.Style.Global.PrimaryBtn, this.m_onCloseAction);
            this.addButton(Tr.Menu__Save, 0.0f, this.Style.Global.GeneralBtn, this.m_controller.OnSaveGame);
            this.addButton(Tr.Menu__Load, 10f, this.Style.Global.GeneralBtn, this.m_controller.OnLoadGame);
            this.addButton(Tr.Menu__OpenSettings, 10f, this.Style.Global.GeneralBtn, this.m_controller.OnOpenSettings);
            this.addButton(Tr.PatchNotes, 10f, this.Style.Global.GeneralBtn, this.m_controller.OnOpenPatchNotes);
            this.addButton(Tr.ExitToMainMenu, 0.0f, this.Style.Global.GeneralBtn, () =>
            {
                if (this.m_saveManager.CanQuitGameWithoutSave())
                {
                    m_main.GoToMainMenu(new MainMenuArgs(null, false, false));
                    return;
                }

                // The flag is written before Show so that on confirm the shared dialog goes back
                // to the main menu rather than quitting.
                this.m_quitGameClicked = false;
                this.m_quitConfirmDialog.Show();
            });

            this.addButton(Tr.QuitGame, 0.0f, this.Style.Global.GeneralBtn, () =>
            {
                if (this.m_saveManager.CanQuitGameWithoutSave())
                {
                    m_main.QuitGame();
                    return;
                }

                this.m_quitGameClicked = true;
                this.m_quitConfirmDialog.Show();
            });
        }

        /// <summary>
        /// Runs from the dialog's confirm button; the flag set by whichever leave button opened the
        /// dialog picks the action.
        /// </summary>
        private void onQuitConfirmed()
        {
            if (this.m_quitGameClicked)
                m_main.QuitGame();
            else
                m_main.GoToMainMenu(new MainMenuArgs(null, false, false));
        }

        /// <summary>
        /// For example, a bottomOffset of 10 yields GameMenuButtonsOffset plus a 10-unit bottom
        /// margin, with every button at the shared toolbar height.
        /// </summary>
        private Btn addButton(LocStrFormatted title, float bottomOffset, BtnStyle style, Action action)
        {
            return this.Builder.NewBtn("button", this.m_itemsContainer).SetButtonStyle(style).SetText(title).OnClick(action).AppendTo(this.m_itemsContainer, Style.Toolbar.GameMenuButtonsHeight, Style.Toolbar.GameMenuButtonsOffset + Offset.Bottom(bottomOffset));
        }
    }
}
