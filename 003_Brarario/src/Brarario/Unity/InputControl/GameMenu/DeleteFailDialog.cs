/*
 * Builds a danger-highlighted dialog reporting a failed delete, with a single Dismiss button that
 * only hides it.
 */
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class DeleteFailDialog : DialogView
    {
        public DeleteFailDialog(UiBuilder builder)
            : base(builder)
        {
            AppendBtnGeneral(Tr.Dismiss).OnClick(Hide);
            HighlightAsDanger();
        }
    }
}
