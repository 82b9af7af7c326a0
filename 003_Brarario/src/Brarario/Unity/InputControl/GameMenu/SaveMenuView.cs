/*
 * Drives the save-game window: a table of existing saves, a name field, save, delete and new-save
 * buttons, and modal dialogs for confirmation, progress and results. m_saveFiles holds the saves
 * in table-row order, and m_selectedItem indexes into it. Reset reloads the list from disk and
 * returns the controls to their idle state. A save starts from the button, the Enter key or a
 * double-click, passes an overwrite check, and goes to the save manager, which reports back
 * through onSaveDone. BuildWindowContent must run before Reset or InputUpdate, because both use
 * the controls it creates.
 */
using System;
using System.IO;
using Brarario.Base;
using Brarario.Core;
using Brarario.Core.SaveGame;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Table;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu;

internal class SaveMenuView : WindowView
{
  private readonly ISaveManager m_saveManager;
  private readonly IFileSystemHelper m_fileSystemHelper;
  private Table m_table;
  private TxtColumn m_saveNameColumn;
  private TxtColumn m_modifiedColumn;
  private SaveFileInfo[] m_saveFiles;
  private Btn m_saveBtn;
  private Btn m_newSaveBtn;
  private TxtField m_txtInput;
  private OverwriteConfirmDialog m_overwriteConfirmDialog;
  private SaveSuccessDialog m_saveSuccessDialog;
  private SavePendingDialog m_savePendingDialog;
  private SaveFailDialog m_saveFailDialog;
  private DeleteConfirmDialog m_deleteConfirmDialog;
  private DeleteSuccessDialog m_deleteSuccessDialog;
  private DeleteFailDialog m_deleteFailDialog;
  /// <summary>
  /// Index into m_saveFiles of the chosen row, or -1 when no row is chosen or a new save is being
  /// named.
  /// </summary>
  private int m_selectedItem;

  private Btn m_deleteBtn;

  internal SaveMenuView(ISaveManager saveManager, IFileSystemHelper fileSystemHelper)
    : base("SaveMenuView", WindowView.FooterStyle.None, false)
  {
    this.m_saveFiles = Array.Empty<SaveFileInfo>();
    this.m_saveManager = saveManager;
    this.m_fileSystemHelper = fileSystemHelper;
  }

  protected override void BuildWindowContent()
  {
    this.SetTitle(Tr.Save_Title);
    this.SetContentSize(Style.SaveLoad.WindowWidth, Style.SaveLoad.WindowHeight);
    this.PositionSelfToCenter();
    
    this.m_overwriteConfirmDialog = new OverwriteConfirmDialog(Builder, onOverwriteConfirmed);
    // Closing the success dialog also closes this window through its close-button callback, when
    // one is set.
    this.m_saveSuccessDialog = new SaveSuccessDialog(Builder, (() => this.OnCloseButtonClick.ValueOrNull?.Invoke()));
    this.m_savePendingDialog = new SavePendingDialog(Builder);
    this.m_saveFailDialog = new SaveFailDialog(Builder);

    this.m_deleteConfirmDialog = new DeleteConfirmDialog(Builder, onDeleteConfirmed);
    this.m_deleteSuccessDialog = new DeleteSuccessDialog(Builder);
    this.m_deleteFailDialog = new DeleteFailDialog(Builder);

    string path = this.m_fileSystemHelper.GetDirPath(FileType.SaveGame, false);
    
    // Adding the button to show in explorer
    int txtHeight = 30;
    var showInExplorerBtn = CustomButtons.NewBtnGeneral(Builder, "show", null).SetIcon("Assets/Unity/UserInterface/General/OpenInFolder.svg", Offset.All(3f)).AddToolTip(Tr.ShowInExplorer)
                                         .OnClick((() => Application.OpenURL("file://" + path)));
    showInExplorerBtn.PutToRightTopOf(this.GetContentPanel(), new Vector2(36f, txtHeight-5), Offset.TopRight(5 + 2, 25 + 5));

    // Adding the save dir txt field
    var dirTxt = Builder.NewTxtField("SaveDir", this.GetContentPanel()).SetStyle(Builder.Style.Global.LightTxtFieldStyle).SetText(path).PutToTopOf(
                          this.GetContentPanel(), txtHeight, Offset.Top(5) + Offset.Left(10) + Offset.Right(showInExplorerBtn.GetWidth() + 35), false);
    
    // Shows the save folder path as read-only text; the right offset leaves room for the explorer
    // button.
    dirTxt.SetReadonlyReally(true);
    
    // The scroll area fills the space between the path row at the top and the bottom button bar.
    var scrollableContainer = Builder.NewScrollableContainer("ScrollableContainer").AddVerticalScrollbar()
      .PutTo(this.GetContentPanel(), Offset.Bottom(Style.SaveLoad.BottomBtnsHolderHeight) + Offset.Top(40));

    m_table = Builder.NewTable().SetCustomRowHeight(Style.SaveLoad.TableRowHeight).SetOnItemSelected(onItemSelected).SetOnItemDoubleClicked(onItemDoubleClicked);
    m_saveNameColumn = m_table.AddTextColumn("", Style.SaveLoad.SaveNameColumnWidth, alignment: TextAnchor.MiddleLeft);
    m_modifiedColumn = m_table.AddTextColumn(Tr.LastModified_Title.TranslatedString, Style.SaveLoad.ModifiedColumnWidth, alignment: TextAnchor.MiddleCenter);
    scrollableContainer.AddItemTop(this.m_table, true);

    Panel panel = Builder.NewPanel("BottomButtonsPanel").SetBackground(Style.SaveLoad.BottomBtnsHolderBg)
                         .PutToBottomOf(GetContentPanel(), Style.SaveLoad.BottomBtnsHolderHeight);

    m_saveBtn = CustomButtons.NewBtnPrimaryWide(Builder, "SaveButton")
                             .SetText(Tr.Save_Action)
                             .OnClick(onSaveBtnClick)
                             .PlayErrorSoundWhenDisabled();
    m_saveBtn.PutToRightMiddleOf(panel, this.m_saveBtn.GetOptimalSize(), Offset.Right(20));
    m_deleteBtn = CustomButtons.NewBtnGeneralWide(Builder, "DeleteButton").SetText(Tr.DeleteSave__Action)
                               .OnClick(onDeleteClick);
    // Delete sits to the left of the save button: a 20-unit margin, plus the save button's width,
    // plus a 10-unit gap.
    m_deleteBtn.PutToRightMiddleOf(panel, this.m_deleteBtn.GetOptimalSize(), Offset.Right(20+this.m_saveBtn.GetOptimalWidth()+10));
    m_newSaveBtn = CustomButtons.NewBtnPrimaryWide(Builder, "NewSaveButton")
                                .SetText(Tr.SaveNew.TranslatedString)
                                .OnClick(onNewSaveBtnClick);
    m_newSaveBtn.PutToLeftMiddleOf(panel, this.m_newSaveBtn.GetOptimalSize(), Offset.Left(10));
    // The name field occupies the same left slot as the new-save button, and only one of the two
    // is shown at a time. onNewSaveBtnClick, onItemSelected and Reset switch between them. Each
    // edit re-evaluates whether saving is enabled.
    m_txtInput = Builder
                 .NewTxtField("SaveNameInput", panel)
                 .SetStyle(Style.Global.LightTxtFieldStyle)
                 .SetPlaceholderText(Tr.SaveName_Placeholder)
                 .SetOnValueChangedAction(this.updateSaveBtn)
                 .SetCharLimit(60)
                 .PutToLeftMiddleOf(panel, Style.SaveLoad.InputFieldSize, Offset.Left(Style.Panel.Padding));
  }

  /// <summary>
  /// Returns true when it handled a key this frame. Enter attempts a save. Escape hides only the
  /// first visible dialog in the order checked, so each press closes one dialog.
  /// </summary>
  public bool InputUpdate()
  {
    if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
    {
      this.onSaveBtnClick();
      return true;
    }
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      if (this.m_overwriteConfirmDialog.IsVisible())
      {
        this.m_overwriteConfirmDialog.Hide();
        return true;
      }
      if (this.m_saveSuccessDialog.IsVisible())
      {
        this.m_saveSuccessDialog.Hide();
        return true;
      }
      if (this.m_savePendingDialog.IsVisible())
      {
        this.m_savePendingDialog.Hide();
        return true;
      }
      if (this.m_saveFailDialog.IsVisible())
      {
        this.m_saveFailDialog.Hide();
        return true;
      }

      if (this.m_deleteConfirmDialog.IsVisible())
      {
        this.m_deleteConfirmDialog.Hide();
        return true;
      }

      if (this.m_deleteSuccessDialog.IsVisible())
      {
        this.m_deleteSuccessDialog.Hide();
        return true;
      }

      if (this.m_deleteFailDialog.IsVisible())
      {
        this.m_deleteFailDialog.Hide();
        return true;
      }
    }
    return false;
  }

  private void onDeleteClick()
  {
    if (!isItemSelected())
      return;
    this.m_deleteConfirmDialog.SetSaveFileNameAndShow(this.m_saveFiles[this.m_selectedItem].NameNoExtension);
  }

  /// <summary>
  /// Selection is checked again because this runs later, when the user confirms the dialog. On
  /// success, Reset reloads the list, so the deleted file's row disappears and the selection
  /// clears.
  /// </summary>
  private void onDeleteConfirmed()
  {
    if (!isItemSelected())
      return;
    var name = this.m_saveFiles[this.m_selectedItem].NameNoExtension;
    var success = this.m_fileSystemHelper.DeleteSaveFile(name);
    if (success)
    {
      this.m_deleteSuccessDialog.SetSaveFileNameAndShow(name);
      this.Reset();
    }
    else
    {
      this.m_deleteFailDialog.SetSaveFileNameAndShow(name);
    }
  }
  
  private void onSaveBtnClick()
  {
    // Leaves without saving when the save button is disabled or no name field is shown. This
    // covers Enter being pressed before a row or a new save is chosen.
    if (!this.m_saveBtn.IsEnabled || !this.m_txtInput.IsVisible())
      return;
    if (this.m_txtInput.IsVisible())
    {
      string text = this.m_txtInput.GetText();
      // A name that matches an existing save file goes through the overwrite dialog, and its
      // confirmation calls performSave.
      if (this.m_fileSystemHelper.FileExists(text, FileType.SaveGame, false))
      {
        this.m_overwriteConfirmDialog.SetSaveFileNameAndShow(text);
        return;
      }
      this.performSave();
    }
  }

  private void onOverwriteConfirmed() => this.performSave();

  private void performSave()
  {
    if (!this.m_txtInput.IsVisible())
      return;
    // The name is read from the field when the save is actually requested, so the direct path and
    // the overwrite path both use the field's current text.
    string text = this.m_txtInput.GetText();
    // The save is requested with onSaveDone as its callback, and the pending dialog stays up until
    // that callback hides it.
    this.m_saveManager.RequestGameSave(text, this.onSaveDone);
    this.m_savePendingDialog.Show();
  }

  private void onSaveDone(SaveResult result)
  {
    this.m_savePendingDialog.Hide();
    if (result.Error.HasValue)
    {
      this.m_saveFailDialog.SetErrorAndShow(result.Error.Value);
    }
    else
    {
      // A result without a file path still shows the success dialog, with an empty name.
      string fileName = result.FilePath.HasValue ? Path.GetFileName(result.FilePath.Value) : "";
      this.m_saveSuccessDialog.SetSaveFileNameAndShow(fileName);
    }
  }

  private void onNewSaveBtnClick()
  {
    this.m_selectedItem = -1;
    this.m_table.ClearCurrentSelection();
    // Proposes a default name from local time: two-digit year, month and day, then hour, minute
    // and second on a 24-hour clock. All of it is selected, so typing replaces it.
    this.m_txtInput.SetText("save_" + DateTime.Now.ToString("yy-MM-dd_HH-mm-ss")).Activate().Show().Focus().SelectAllText();
    this.m_newSaveBtn.Hide();
    this.updateSaveBtn();
  }

  /// <summary>
  /// False for -1 and for any index past the end of m_saveFiles, such as an old index after the
  /// list shrinks.
  /// </summary>
  private bool isItemSelected()
  {
    return this.m_selectedItem >= 0 && this.m_selectedItem < this.m_saveFiles.Length;
  }

  private void onItemSelected(int index)
  {
    // An index past the last save can only be the placeholder row that Reset adds when there are
    // no saves. With zero saves the placeholder is row 0, and 0 >= 0, so a new save starts.
    if (index >= this.m_saveFiles.Length)
    {
      this.onNewSaveBtnClick();
    }
    else
    {
      this.m_selectedItem = index;
      this.m_saveBtn.SetEnabled(true);
      this.m_deleteBtn.Show();
      this.m_newSaveBtn.Hide();
      this.m_txtInput.SetText(this.m_saveFiles[this.m_selectedItem].NameNoExtension).Activate();
      this.m_txtInput.Show();
      this.updateSaveBtn();
    }
  }

  private void onItemDoubleClicked(int index)
  {
    // Selecting copies the file's name into the field, so the save attempt that follows targets
    // that existing name and goes through the overwrite check.
    this.onItemSelected(index);
    this.onSaveBtnClick();
  }

  private void updateSaveBtn()
  {
    // Saving is enabled only when the name field is shown and holds some non-whitespace text.
    if (this.m_txtInput.IsVisible() && !string.IsNullOrWhiteSpace(this.m_txtInput.GetText()))
      this.m_saveBtn.SetEnabled(true);
    else
      this.m_saveBtn.SetEnabled(false);
  }

  public void Reset()
  {
    this.m_selectedItem = -1;
    this.m_table.ClearCurrentSelection();
    this.m_deleteBtn.Hide();
    this.m_saveBtn.SetEnabled(false);
    this.m_newSaveBtn.Show();
    this.m_txtInput.ClearInput().Hide();
    this.m_saveFiles = this.m_fileSystemHelper.GetAllSavesSorted();
    // Rows are rebuilt only when the count changes; otherwise the existing rows are reused and
    // just rewritten below. With no saves, the placeholder makes RowsCount 1 against a length of
    // 0, so the table is cleared and the placeholder is added again.
    if (this.m_table.RowsCount != this.m_saveFiles.Length)
    {
      this.m_table.RemoveAllRows();
      this.m_table.AddRows(this.m_saveFiles.Length, false);
    }
    for (int index = 0; index < this.m_saveFiles.Length; ++index)
    {
      var saveFileInfo = this.m_saveFiles[index];
      this.m_saveNameColumn.UpdateCell(index, saveFileInfo.NameNoExtension);
      // Shows the short time, then the short date, both formatted by the current culture.
      this.m_modifiedColumn.UpdateCell(index, string.Format("{0:t} - {1:d}", saveFileInfo.WriteTimestamp, saveFileInfo.WriteTimestamp));
    }
    if (this.m_saveFiles.Length == 0)
    {
      this.m_table.AddRow(null, false);
      this.m_saveNameColumn.UpdateCell(0, "< New Save >");
      this.m_modifiedColumn.UpdateCell(0, "");
    }
    // Sets the table's vertical size to its reported height plus 1, so the scroll area spans all
    // rows.
    this.m_table.GameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.m_table.GetHeight() + 1f);
  }
}
