/*
 * Dialog, styled as a danger, that tells why a save won't load; SetFileAndShow picks the text from
 * the failure reason and then shows it under the save's name.
 */
using Brarario.Core;
using Brarario.Core.SaveGame;
using Brarario.Localization;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.InputControl.GameMenu {
  /// <summary>
  /// Says why a save cannot be loaded.
  /// </summary>
  internal class SaveFileIssueDialog : DialogView {
    public SaveFileIssueDialog(UiBuilder builder) : base(builder) {
      AppendBtnGeneral(Tr.Dismiss).OnClick(Hide);
      HighlightAsDanger();
    }

    public void SetFileAndShow(SaveFileInfo file, LoadFailInfo info) {
      // Every reason other than Unreadable and NewerVersion gets the missing-mods text; a null
      // Message fills {0} with an empty string.
      SetMessage(info.FailReason switch {
        LoadFailInfo.Reason.Unreadable => Tr.SaveIssue__Unreadable.Format(info.Message?.Value ?? ""),
        LoadFailInfo.Reason.NewerVersion => Tr.SaveIssue__NewerVersion.Format(info.SaveVersion),
        _ => Tr.SaveIssue__MissingMods,
      });
      SetSaveFileNameAndShow(file.NameNoExtension);
    }
  }
}
