/*
 * Shows the save folder and a table of save files, and loads, deletes or configures mods for the
 * selected save. The shared state is m_selectedItem and m_saveFiles: reset() re-reads the saves
 * and clears the selection. onItemSelected stores the row index and passes that save to the mod
 * dialog, which sets whether Load is enabled and whether a read failure is pending. Load, Delete
 * and Configure all act on m_saveFiles[m_selectedItem]. Deleting goes through a confirm dialog,
 * then a success or fail dialog. Show() calls reset(), so BuildWindowContent must have created the
 * table before the view is shown.
 */
using System;
using Brarario.Core;
using Brarario.Core.SaveGame;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Table;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu;

internal partial class LoadMenuView : WindowView 
{
  private readonly IMain m_main;
  private readonly IFileSystemHelper m_fileSystemHelper;
  private Table m_table;
  private TxtColumn m_saveNameColumn;
  private TxtColumn m_modifiedColumn;
  private Btn m_loadBtn;
  /// <summary>
  /// Row index into m_saveFiles; reset() sets it to -1, meaning nothing is selected, and
  /// isItemSelected() tests it against the array bounds.
  /// </summary>
  private int m_selectedItem;
  /// <summary>
  /// Row i of the table displays m_saveFiles[i]; the array is replaced on every reset().
  /// </summary>
  private SaveFileInfo[] m_saveFiles;
  private Btn m_deleteBtn;
  private DeleteConfirmDialog m_deleteConfirmDialog; 
  private DeleteSuccessDialog m_deleteSuccessDialog; 
  private DeleteFailDialog m_deleteFailDialog;
  private ModConfigurationDialog m_modConfigDialog;
  private SaveFileIssueDialog m_saveFileIssueDialog;
  private Btn m_configureModsBtn;
  private Tooltip m_loadBtnTooltip;

  internal LoadMenuView(IMain main, IFileSystemHelper fileSystemHelper)
    : base("LoadView", WindowView.FooterStyle.None)
  {
    // Starts empty so that isItemSelected() returns false before the first reset() fills the list.
    m_saveFiles = Array.Empty<SaveFileInfo>();
    m_main = main.CheckNotNull();
    m_fileSystemHelper = fileSystemHelper;
  }

  protected override void BuildWindowContent() {
    SetTitle(Tr.Load_Title);
    SetContentSize(Style.SaveLoad.WindowWidth, Style.SaveLoad.WindowHeight);
    PositionSelfToCenter();
    // Confirming in this dialog calls onDeleteConfirmed, which deletes the save that is selected
    // at that moment.
    m_deleteConfirmDialog = new DeleteConfirmDialog(this.Builder, onDeleteConfirmed);
    m_deleteSuccessDialog = new DeleteSuccessDialog(this.Builder);
    m_deleteFailDialog = new DeleteFailDialog(this.Builder);
    // The dialog hides itself and then calls onModConfigDone when its own Load button is clicked.
    m_modConfigDialog = new ModConfigurationDialog(this.Builder, this.m_fileSystemHelper, this.m_main, this.onModConfigDone);
    m_saveFileIssueDialog = new SaveFileIssueDialog(this.Builder);
    string path = m_fileSystemHelper.GetDirPath(FileType.SaveGame);
    int bottomRowSize = 30;

    Btn btn = CustomButtons.NewBtnGeneral(this.Builder, "show").SetIcon("Assets/Unity/UserInterface/General/OpenInFolder.svg", Offset.All(3.0f)).AddToolTip(Tr.ShowInExplorer).OnClick(() =>
    {
      Application.OpenURL("file://" + path);
    });
    btn.PutToRightTopOf(GetContentPanel(), new Vector2(36f, 25f), Offset.TopRight(7f, 30f));

    // Its right offset leaves room for the open-folder button placed just before it.
    TxtField saveDirField = Builder.NewTxtField("SaveDir", GetContentPanel()).SetStyle(Builder.Style.Global.LightTxtFieldStyle).SetText(path).PutToTopOf(GetContentPanel(), bottomRowSize, Offset.Top(5f) + Offset.Left(10f) + Offset.Right(btn.GetWidth() + 35f));
    saveDirField.SetReadonlyReally(true);
    // The table scrolls in the space between the 40-unit top row and the bottom button panel.
    ScrollableContainer scrollableContainer = Builder.NewScrollableContainer("ScrollableContainer").AddVerticalScrollbar().PutTo(GetContentPanel(), Offset.Bottom(Style.SaveLoad.BottomBtnsHolderHeight) + Offset.Top(40f));

    m_table = Builder.NewTable()
      .SetCustomRowHeight(Style.SaveLoad.TableRowHeight)
      .SetOnItemSelected(onItemSelected)
      .SetOnItemDoubleClicked(onItemDoubleClicked);
    m_saveNameColumn = m_table.AddTextColumn("", Style.SaveLoad.SaveNameColumnWidth);
    m_modifiedColumn = m_table.AddTextColumn(Tr.LastModified_Title.TranslatedString, Style.SaveLoad.ModifiedColumnWidth, alignment: TextAnchor.MiddleCenter);

    scrollableContainer.AddItemTop(m_table, entering0Elements: true);

    Panel panel = Builder.NewPanel("BottomButtonsPanel").SetBackground(Style.SaveLoad.BottomBtnsHolderBg).PutToBottomOf(GetContentPanel(), Style.SaveLoad.BottomBtnsHolderHeight);

    m_loadBtn = CustomButtons.NewBtnPrimaryWide(this.Builder, "LoadButton").SetText(Tr.Load_Action).OnClick(onLoadBtnClick).PlayErrorSoundWhenDisabled();
    m_loadBtn.PutToRightMiddleOf(panel, m_loadBtn.GetOptimalSize(), Offset.Right(20f));
    m_loadBtnTooltip = m_loadBtn.AddToolTipAndReturn();
    m_loadBtnTooltip.SetErrorTextStyle();

    m_configureModsBtn = CustomButtons.NewBtnGeneralBig(this.Builder, "ConfigureModsButton").SetText(Tr.ConfigureMods_Action).SetIcon("Assets/Unity/UserInterface/General/Configure.svg", UnityExtensions.Vector2(16), false).OnClick(onConfigureBtnClick).PlayErrorSoundWhenDisabled();
    // Offsets it from the right by its own width plus 10, so it sits to the left of the Load
    // button.
    m_configureModsBtn.PutToRightMiddleOf(panel, m_configureModsBtn.GetOptimalSize(), Offset.Right(10f + m_configureModsBtn.GetWidth()));
    // Stays hidden until a selected save has mods to configure.
    m_configureModsBtn.Hide();

    m_deleteBtn = CustomButtons.NewBtnGeneralWide(this.Builder, "DeleteButton").SetText(Tr.DeleteSave__Action).OnClick(onDeleteClick);
    m_deleteBtn.PutToLeftMiddleOf(panel, m_deleteBtn.GetOptimalSize(), Offset.Left(10f));
    // Runs on every show, so the window height is clipped to the current screen size each time.
    OnShowStart += () => ClipWindowHeightToScreenSize(Style.SaveLoad.WindowWidth, Style.SaveLoad.WindowHeight);
  }

  /// <summary>
  /// Returns true when the key was handled. Enter always counts as handled, even when Load is
  /// disabled and onLoadBtnClick does nothing. Escape hides only the first visible dialog in the
  /// order below. With no dialog open it returns false and leaves the key to the caller.
  /// </summary>
  public bool InputUpdate()
  {
    if (UnityEngine.Input.GetKeyDown(KeyCode.Return) || UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter))
    {
      onLoadBtnClick();
      return true;
    }
    if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
    {
      if (m_deleteConfirmDialog.IsVisible())
      {
        m_deleteConfirmDialog.Hide();
        return true;
      }
      if (m_deleteSuccessDialog.IsVisible())
      {
        m_deleteSuccessDialog.Hide();
        return true;
      }
      if (m_deleteFailDialog.IsVisible())
      {
        m_deleteFailDialog.Hide();
        return true;
      }
      if (m_modConfigDialog.IsVisible())
      {
        m_modConfigDialog.Hide();
        return true;
      }
      if (this.m_saveFileIssueDialog.IsVisible())
      {
        this.m_saveFileIssueDialog.Hide();
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Loads the still-selected save, adding the extra mods that are ticked in the dialog.
  /// </summary>
  private void onModConfigDone()
  {
    if (!isItemSelected())
      return;
    var extraModsToLoad = m_modConfigDialog.GetExtraModsToLoad();
    m_main.LoadGame(m_saveFiles[m_selectedItem].NameNoExtension, extraModsToLoad);
  }

  private void onConfigureBtnClick()
  {
    if (!isItemSelected())
      return;
    m_modConfigDialog.Show();
  }

  /// <summary>
  /// Checks run in order: the enabled state, then a read failure recorded by the last SetSaveFile
  /// call, then the selection. A save that could not be read opens the issue dialog instead of
  /// loading.
  /// </summary>
  private void onLoadBtnClick()
  {
    if (!m_loadBtn.IsEnabled) {
      return;
    }
    Option<LoadFailInfo> failOnFileLoad = m_modConfigDialog.FailOnFileLoad;
    if (failOnFileLoad.HasValue)
    {
      m_saveFileIssueDialog.SetFileAndShow(m_saveFiles[m_selectedItem], failOnFileLoad.Value);
      return;
    }
    if (!isItemSelected())
      return;
    m_main.LoadGame(m_saveFiles[m_selectedItem].NameNoExtension);
  }

  private void onDeleteClick()
  {
    if (!isItemSelected())
      return;
    m_deleteConfirmDialog.SetSaveFileNameAndShow(m_saveFiles[m_selectedItem].NameNoExtension);
  }

  private void onDeleteConfirmed()
  {
    if (!isItemSelected())
      return;
    string nameNoExtension = this.m_saveFiles[m_selectedItem].NameNoExtension;
    if (m_fileSystemHelper.DeleteSaveFile(nameNoExtension))
    {
      this.m_deleteSuccessDialog.SetSaveFileNameAndShow(nameNoExtension);
      // Re-reads the save list and clears the selection, so the deleted file's row disappears and
      // no stale index remains.
      reset();
    }
    else
      this.m_deleteFailDialog.SetSaveFileNameAndShow(nameNoExtension);
  }

  /// <summary>
  /// With 3 saves, indices 0 to 2 count as selected; -1 after reset and 3 do not.
  /// </summary>
  private bool isItemSelected() {
    if (m_selectedItem >= 0) {
      return m_selectedItem < m_saveFiles.Length;
    }
    return false;
  }

  /// <summary>
  /// Load stays enabled for an unreadable save, so that its click shows why it cannot load.
  /// </summary>
  private void onItemSelected(int index)
  {
    m_selectedItem = index;
    m_deleteBtn.Show();
    // Must come first, because the next three lines read flags that SetSaveFile computes for this
    // save.
    m_modConfigDialog.SetSaveFile(m_saveFiles[index]);
    m_configureModsBtn.SetVisibility(m_modConfigDialog.HasModsToConfigure);
    m_loadBtn.SetEnabled(!m_modConfigDialog.IsLoadingBlockedOnMods);
    m_loadBtnTooltip.SetText(m_modConfigDialog.IsLoadingBlockedOnMods ? Tr.LoadBlocked__MissingMods.TranslatedString : "");
  }

  /// <summary>
  /// Routes through the normal load path, so a blocked or unreadable save behaves exactly as a Load
  /// click would.
  /// </summary>
  private void onItemDoubleClicked(int index)
  {
    this.onItemSelected(index);
    this.onLoadBtnClick();
  }

  /// <summary>
  /// Resetting before showing means each opening lists the save files as they are on disk at that
  /// moment.
  /// </summary>
  public override void Show() {
    reset();
    base.Show();
  }

  private void reset()
  {
    m_selectedItem = -1;
    m_table.ClearCurrentSelection();
    m_loadBtn.SetEnabled(false);
    m_deleteBtn.Hide();
    this.m_saveFiles = m_fileSystemHelper.GetAllSavesSorted();
    // Rows are rebuilt only when the count changes; otherwise the existing rows are kept and their
    // cells are overwritten below.
    if (m_table.RowsCount != this.m_saveFiles.Length)
    {
      m_table.RemoveAllRows();
      m_table.AddRows(this.m_saveFiles.Length);
    }
    for (int row = 0; row < this.m_saveFiles.Length; ++row)
    {
      SaveFileInfo saveFile = this.m_saveFiles[row];
      m_saveNameColumn.UpdateCell(row, saveFile.NameNoExtension);
      // Shows the timestamp as a short time followed by a short date, in the current culture's
      // format.
      m_modifiedColumn.UpdateCell(row, string.Format("{0:t} - {1:d}", saveFile.WriteTimestamp, saveFile.WriteTimestamp));
    }
    m_table.SetHeight(m_table.GetHeight() + 1f);
  }
}
