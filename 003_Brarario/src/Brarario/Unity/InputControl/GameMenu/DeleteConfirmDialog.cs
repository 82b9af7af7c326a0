/*
 * Builds a danger-highlighted dialog to confirm deleting a save: the danger button hides the
 * dialog and then runs the caller's action, while Cancel only hides it.
 */
using System;
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class DeleteConfirmDialog : DialogView
    {
        public DeleteConfirmDialog(UiBuilder builder, Action onConfirmClick)
            : base(builder)
        {
            AppendBtnDanger(Tr.DeleteSave__Action).OnClick(() =>
            {
                Hide();
                onConfirmClick();
            });
            AppendBtnGeneral(Tr.Cancel).OnClick(Hide);
            HighlightAsDanger();
        }
    }
}
