/*
 * Dialog with the credits text and a Dismiss button that hides it, in the general style.
 */
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.MainMenu {
  internal class CreditsDialog : DialogView {
    public CreditsDialog(UiBuilder builder) : base(builder) {
      SetMessage(Tr.Credits__Text);
      AppendBtnGeneral(Tr.Dismiss).OnClick(Hide);
      HighlightAsGeneral();
    }
  }
}
