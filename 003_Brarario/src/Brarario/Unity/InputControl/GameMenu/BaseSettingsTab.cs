/*
 * Provides the shared layout for settings tabs: a 250-unit titles column on the left and a
 * controls column beside it, both stacking top to bottom with the same top padding and spacing.
 * Subclasses fill the columns through the Add helpers inside BuildSettingUi. They reload their
 * control values in RefreshValues, which runs once after building and again whenever the tab
 * starts showing. Titles and controls are separate stacks, so a title with no control beside it
 * needs AddControlsOffset to keep later rows lined up.
 */
using System;
using Brarario.Core.Syncers;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu;

internal abstract class BaseSettingsTab : Tab
{
  protected static int CONTROL_WIDTH = 200;
  protected StackContainer TitlesContainer;
  protected StackContainer ControlsContainer;

  internal BaseSettingsTab(string name)
    : base(name, SyncFrequency.EveryFrame)
  {
    // Hooking RefreshValues to the show event re-reads the stored settings every time the tab
    // opens, so values changed since the last visit appear in the controls.
    this.OnShowStart += this.RefreshValues;
  }

  protected abstract void BuildSettingUi();

  protected abstract void RefreshValues();

  protected override void BuildUi()
  {
    TitlesContainer = Builder.NewStackContainer("TitlesContainer").SetStackingDirection(StackContainer.Direction.TopToBottom).SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
      .SetInnerPadding(Offset.Left(20f) + Offset.Top(10f)).SetItemSpacing(10f).PutToLeftOf(this, 250f);
    // The left offset of 250 equals the width of the titles column, which places the controls
    // directly to the right of the titles.
    ControlsContainer = this.Builder.NewStackContainer("ControlsContainer").SetStackingDirection(StackContainer.Direction.TopToBottom).SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
      .SetInnerPadding(Offset.Top(10f))
      .SetItemSpacing(10f)
      .PutTo(this, Offset.Left(250f));
    // Controls must exist before the tab height is taken from the controls stack. RefreshValues
    // also needs the control fields that BuildSettingUi assigns, so this order must hold.
    this.BuildSettingUi();
    this.SetHeight(ControlsContainer.GetDynamicHeight());
    this.RefreshValues();
  }

  protected void AddTitle(LocStr title) => this.AddTitle(title.TranslatedString);

  protected void AddTitle(string title) => this.Builder.NewTxt("Title").SetText(title).SetAlignment(TextAnchor.MiddleLeft).SetTextStyle(this.Builder.Style.Global.TextControls)
    .AppendTo(this.TitlesContainer, 30f, Offset.Left(10f));

  protected void AddTitleSmaller(LocStrFormatted titleStr, LocStrFormatted? tooltip = null)
  {
    var control = this.Builder
      .NewTxt("Title")
      .SetText(titleStr)
      .SetAlignment(TextAnchor.MiddleLeft)
      .SetTextStyle(this.Builder.Style.Global.TextControls)
      .AppendTo(this.TitlesContainer, 28f, Offset.Left(10f));
    if (tooltip.HasValue) this.Builder.AddTooltipForTitle(control, tooltip.Value);
  }
  
  /// <summary>
  /// A missing tooltip maps to a null string, which the string overload treats as no tooltip.
  /// </summary>
  protected void AddSuperTitle(LocStr title, bool offsetControls = false, LocStr? toolTip = null) => 
    this.AddSuperTitle(title.TranslatedString, offsetControls, toolTip == null ? null :toolTip.Value.TranslatedString);

  protected void AddSuperTitle(string titleStr, bool offsetControls = false, string toolTip = null)
  {
    var control = this.Builder.NewTxt("Title").SetText(titleStr).SetAlignment(TextAnchor.MiddleLeft).SetTextStyle(this.Builder.Style.Global.Title.Extend(fontSize:14))
      .AppendTo(this.TitlesContainer, 30f);
    if(toolTip != null) this.Builder.AddTooltipForTitle(control, toolTip);
    if (offsetControls)
      this.AddControlsOffset();
  }

  protected TxtField AddTextField()
  {
    var textField = this.Builder.NewTxtField("TextField", this.ControlsContainer).SetStyle(this.Style.Global.LightTxtFieldStyle)
      .SetPlaceholderText("(none)")
      .SetCharLimit(20)
      .SetBackgroundColor((ColorRgba) 0x353535).AppendTo(this.ControlsContainer, new Vector2(BaseSettingsTab.CONTROL_WIDTH, 28f));
    return textField;
  }

  /// <summary>
  /// Adds an empty 30-unit panel to the controls stack, the same height as a super title, so the
  /// controls column skips one row.
  /// </summary>
  protected void AddControlsOffset()
  {
    this.Builder.NewPanel("Offset").AppendTo(this.ControlsContainer, 30f);
  }
}
