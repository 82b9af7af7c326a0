/*
 * Danger-highlighted dialog with only a Dismiss button; callers pass the error text to
 * SetErrorAndShow, which sets it as the message and then shows the dialog.
 */
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class SaveFailDialog : DialogView
    {
        public SaveFailDialog(UiBuilder builder)
            : base(builder)
        {
            AppendBtnGeneral(Tr.Dismiss).OnClick(() => Hide());
            HighlightAsDanger();
        }

        public void SetErrorAndShow(string error)
        {
            SetMessage(new LocStrFormatted(error));
            Show();
        }
    }
}
