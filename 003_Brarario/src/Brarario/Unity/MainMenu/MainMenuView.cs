/*
 * Builds and drives the main menu: a left-hand column of primary buttons, and side buttons on the
 * right that open external links. Nearly every button hands its click straight to a callback
 * supplied at construction. Continue is the exception: it loads the latest save through the file
 * system helper. Build must run once before SetVisibility, since it creates the container, side
 * buttons and label that SetVisibility touches. Build ends by showing the menu, which also picks
 * the save that Continue will load.
 */
using Brarario;
using Brarario.Base;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Mods;
using Brarario.Core.SaveGame;
using Brarario.Localization;
using Brarario.Unity.InputControl.GameMenu;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Styles;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Style;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarario.Unity.MainMenu {
  internal class MainMenuView {
    public const string REPORT_ISSUE_URL = "https://github.com/example-studio/example-game-issues/issues/new?template=issue-report-form.yml";
    public const string DISCORD_URL = "https://discord.gg/exampleinvite";
    public const string UPDATE1_URL = "https://www.game.example/post/update-1";
    private readonly UiBuilder m_builder;
    private readonly Action<SaveFileInfo> m_onGameLoadRequest;
    private readonly Action m_onNewGameBtnClick;
    private readonly Action m_onSettingsBtnClick;
    private readonly Action m_onQuitGameBtnClick;
    private readonly Action m_onPatchNotesClick;
    private readonly Action m_onCreditsBtnClick;
    private readonly IMain m_main;
    private readonly IFileSystemHelper m_fileSystemHelper;
    private readonly Action m_onLoadBtnClick;

    private readonly UiStyle m_style;
    private StackContainer m_container;
    private Option<Txt> m_continueSaveNameTxt;
    /// <summary>
    /// Null when no save is found. It is refreshed whenever visibility is set, and again on
    /// Continue if the remembered file has gone.
    /// </summary>
    private SaveFileInfo? m_saveInfoToContinue;
    private Btn m_continueBtn;
    private Tooltip m_continueBtnTooltip;
    private SaveFileIssueDialog m_saveFileIssueDialog;
    /// <summary>
    /// Holds three entries in a fixed order: report issue, the second link button, then the update
    /// badge. Build positions the badge by index 2.
    /// </summary>
    private Btn[] m_sideButtons;

    public MainMenuView(
      UiBuilder builder,
      Action<SaveFileInfo> onGameLoadRequest,
      Action onLoadBtnClick,
      Action onNewGameBtnClick,
      Action onSettingsBtnClick,
      Action onQuitGameBtnClick,
      Action onPatchNotesClick,
      Action onCreditsBtnClick,
      IMain main,
      IFileSystemHelper fileSystemHelper) {
      this.m_builder = builder;
      this.m_onGameLoadRequest = onGameLoadRequest;
      this.m_onNewGameBtnClick = onNewGameBtnClick;
      this.m_onSettingsBtnClick = onSettingsBtnClick;
      this.m_onQuitGameBtnClick = onQuitGameBtnClick;
      this.m_onPatchNotesClick = onPatchNotesClick;
      this.m_onCreditsBtnClick = onCreditsBtnClick;
      this.m_main = main;
      this.m_fileSystemHelper = fileSystemHelper;
      this.m_onLoadBtnClick = onLoadBtnClick;
      this.m_style = builder.Style;
    }

    public void Build() {
      // Primary buttons stack top to bottom in a 300 by 560 column, placed at the left middle of
      // the canvas and 80 units in from the left edge.
      this.m_container = this.m_builder.NewStackContainer("MainMenu", this.m_builder.MainCanvas)
        .SetStackingDirection(StackContainer.Direction.TopToBottom)
        .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
        .PutToLeftMiddleOf(this.m_builder.MainCanvas, new Vector2(300f, 560f), Offset.Left(80f));
      BtnStyle style = this.m_style.MainMenu.PrimaryMainMenuButton;
      // Continue has no bottom gap of its own. The save-name label appended right after it takes
      // 20 units of height and supplies a 10-unit gap below.
      this.m_continueBtn = this.addButton(Tr.Menu__Continue, 0f, style, this.onContinueClick);
      this.m_continueBtnTooltip = this.m_builder.AddTooltipFor(this.m_continueBtn);
      this.m_continueBtnTooltip.SetText(Tr.Continue__Tooltip);
      this.m_continueSaveNameTxt = this.m_builder.NewTxt("ContinueSaveName").AppendTo(this.m_container, 20f, Offset.Bottom(10f));
      this.addButton(Tr.Menu__NewGame, 10f, style, this.m_onNewGameBtnClick);
      this.addButton(Tr.Menu__Load, 10f, style, this.m_onLoadBtnClick);
      this.addButton(Tr.Menu__OpenSettings, 10f, style, this.m_onSettingsBtnClick);
      this.addButton(Tr.PatchNotes, 10f, style, this.m_onPatchNotesClick);
      this.addButton(Tr.Menu__Credits, 10f, style, this.m_onCreditsBtnClick);
      this.addButton(Tr.QuitGame, 10f, style, this.m_onQuitGameBtnClick);
      // Both link buttons anchor 180 by 36 at the bottom right. Their bottom offsets of 76 and 30
      // leave a 10-unit gap, since 30 + 36 = 66. The badge is positioned separately below, because
      // createUpdate1Badge does not place it.
      this.m_sideButtons = new[] {
        this.addSideButton(Tr.Menu__ReportIssue, 76f, () => Application.OpenURL(REPORT_ISSUE_URL)),
        this.addSideButton(Tr.Menu__Discord, 30f, () => Application.OpenURL(DISCORD_URL)),
        this.createUpdate1Badge(),
      };
      this.m_sideButtons[2].PutToRightTopOf(this.m_builder.MainCanvas, new Vector2(160f, 90f), Offset.TopRight(30f, 30f));
      this.m_saveFileIssueDialog = new SaveFileIssueDialog(this.m_builder);
      this.SetVisibility(true);
    }

    /// <summary>
    /// Showing the menu again retargets Continue to the latest save.
    /// </summary>
    public void SetVisibility(bool isVisible) {
      this.m_container.SetVisibility(isVisible);
      foreach (Btn btn in this.m_sideButtons)
        btn.SetVisibility(isVisible);
      // The lookup runs on hide as well as on show. The label is cleared to an empty string when
      // no save exists.
      this.m_saveInfoToContinue = this.m_fileSystemHelper.GetLatestSaveFile();
      this.m_continueSaveNameTxt.ValueOrNull?.SetText(this.m_saveInfoToContinue?.NameNoExtension ?? "");
    }

    private void onContinueClick() {
      if (!this.m_saveInfoToContinue.HasValue)
        return;
      // If the remembered save no longer exists, nothing loads. Continue is retargeted to the
      // newest save and its label updated, so the player must click again.
      if (!this.m_fileSystemHelper.FileExists(this.m_saveInfoToContinue.Value.NameNoExtension, FileType.SaveGame, false)) {
        this.m_saveInfoToContinue = this.m_fileSystemHelper.GetLatestSaveFile();
        this.m_continueSaveNameTxt.ValueOrNull?.SetText(this.m_saveInfoToContinue?.NameNoExtension ?? "");
      }
      else {
        // The load error is checked before the missing-mods result because isMissingMods also
        // returns true on a load error. This ordering lets the dialog show the specific failure
        // rather than a generic missing-mods reason.
        bool hasMissingMods = this.isMissingMods(this.m_saveInfoToContinue.Value, out Option<LoadFailInfo> errorOnFileLoad);
        if (errorOnFileLoad.HasValue)
          this.m_saveFileIssueDialog.SetFileAndShow(this.m_saveInfoToContinue.Value, errorOnFileLoad.Value);
        else if (hasMissingMods)
          this.m_saveFileIssueDialog.SetFileAndShow(this.m_saveInfoToContinue.Value, new LoadFailInfo(LoadFailInfo.Reason.MissingMods, null, null));
        else
          this.m_onGameLoadRequest(this.m_saveInfoToContinue.Value);
      }
    }

    private Btn addButton(
      LocStr title,
      float bottomOffset,
      BtnStyle style,
      Action action,
      int height = 0) {
      // A height of 0 means the toolbar's standard button height. Every call here passes no
      // height, so each primary button uses that standard value, with bottomOffset as the gap
      // beneath it.
      return this.m_builder.NewBtn("button", this.m_container).SetButtonStyle(style).SetText(title).OnClick(action).AppendTo(this.m_container, height == 0 ? this.m_style.Toolbar.GameMenuButtonsHeight : height, Offset.Bottom(bottomOffset));
    }

    private Btn addSideButton(LocStrFormatted title, float bottomOffset, Action action) {
      return this.m_builder.NewBtn("button", this.m_builder.MainCanvas).SetButtonStyle(this.m_style.MainMenu.SideMainMenuButton).SetText(title).OnClick(action).TextBestFitEnabled(16).PutToRightBottomOf(this.m_builder.MainCanvas, new Vector2(180f, 36f), Offset.Bottom(bottomOffset) + Offset.Right(30f));
    }

    private bool isMissingMods(SaveFileInfo saveInfo, out Option<LoadFailInfo> errorOnFileLoad) {
      ImmutableArray<LoadedModInfo> modsInSave = ModHelper.LoadModsFromSaveFile(this.m_fileSystemHelper, saveInfo, out errorOnFileLoad);
      if (errorOnFileLoad.HasValue)
        return true;
      foreach (LoadedModInfo info in modsInSave) {
        Type modTypeMaybe = ModHelper.GetModTypeMaybe(info.TypeStr);
        // A mod counts as missing only when all of these hold: no core or DLC mod has its type, it
        // is not an optional DLC, and either its type string fails to resolve or no extra mod has
        // that type. For example, an unresolvable type that is not optional DLC, with no core or
        // DLC match, returns true.
        if (!this.m_main.CoreMods.Any(x => x.ModType == modTypeMaybe) && !this.m_main.DlcMods.Any(x => x.ModType == modTypeMaybe) && (!this.m_main.IsOptionalDlc(info) && (modTypeMaybe == null || !this.m_main.ExtraMods.Any(x => x.ModType == modTypeMaybe))))
          return true;
      }
      return false;
    }

    private Btn createUpdate1Badge() {
      // Only the style, icon and click action are set here. Size and placement come from Build,
      // which puts the badge 160 by 90 at the top right.
      return this.m_builder.NewBtn("Update1Logo").SetButtonStyle(new BtnStyle(new TextStyle(ColorRgba.White, 12), hoveredMaskClr: (ColorRgba) 0xFFF6E1, pressedMaskClr: (ColorRgba) 0xE7E7E7)).SetIcon("Assets/Unity/UserInterface/MainMenu/Update1Badge.png", null).OnClick(() => Application.OpenURL(UPDATE1_URL));
    }
  }
}
