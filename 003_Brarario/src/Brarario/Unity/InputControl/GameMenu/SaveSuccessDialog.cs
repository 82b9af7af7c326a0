/*
 * Builds a success-highlighted dialog whose single Dismiss button hides it and then runs the
 * caller's close action, in that order.
 */
using System;
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class SaveSuccessDialog : DialogView
    {
        public SaveSuccessDialog(UiBuilder builder, Action onCloseAction)
            : base(builder)
        {
            AppendBtnGeneral(Tr.Dismiss).OnClick(() =>
            {
                Hide();
                onCloseAction();
            });
            HighlightAsSuccess();
        }
    }
}
