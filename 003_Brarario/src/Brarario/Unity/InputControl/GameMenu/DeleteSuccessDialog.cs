/*
 * Builds a success-highlighted dialog reporting a completed delete, offering only a Dismiss button
 * that hides it.
 */
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class DeleteSuccessDialog : DialogView
    {
        public DeleteSuccessDialog(UiBuilder builder)
            : base(builder)
        {
            AppendBtnGeneral(Tr.Dismiss).OnClick(Hide);
            HighlightAsSuccess();
        }
    }
}
