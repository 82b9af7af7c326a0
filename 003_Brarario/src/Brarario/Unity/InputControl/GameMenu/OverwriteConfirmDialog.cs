/*
 * Builds a danger-highlighted dialog asking to overwrite a save; the overwrite button hides the
 * dialog before running the caller's confirm action, and Cancel only hides it.
 */
using System;
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class OverwriteConfirmDialog : DialogView
    {
        public OverwriteConfirmDialog(UiBuilder builder, Action onConfirmClick)
            : base(builder)
        {
            AppendBtnDanger(Tr.OverwriteSave__Action).OnClick(() =>
            {
                Hide();
                onConfirmClick();
            });
            AppendBtnGeneral(Tr.Cancel).OnClick(Hide);
            HighlightAsDanger();
        }
    }
}
