/*
 * Builds a general-highlighted dialog that only shows the manual-save-in-progress message and adds
 * no buttons of its own.
 */
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal class SavePendingDialog : DialogView
    {
        public SavePendingDialog(UiBuilder builder)
            : base(builder)
        {
            HighlightAsGeneral();
            SetMessage(Tr.ManualSaveInProgress);
        }
    }
}
