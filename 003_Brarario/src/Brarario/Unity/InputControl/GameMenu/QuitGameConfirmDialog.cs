/*
 * Confirmation dialog for leaving the game, highlighted as dangerous: its danger button runs the
 * action passed in, and Cancel only hides the dialog.
 */
using System;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class QuitGameConfirmDialog : DialogView
    {
        public QuitGameConfirmDialog(UiBuilder builder, Action onConfirmAction)
          : base(builder)
        {
            this.SetMessage(Tr.QuitGame__ConfirmationQuestion);
            this.AppendBtnDanger(Tr.QuitGame).OnClick(onConfirmAction);
            this.AppendBtnGeneral(Tr.Cancel).OnClick(this.Hide);
            this.HighlightAsDanger();
        }
    }
}
