/*
 * A switch button for one mod that tracks its own on/off state and its install state. The install
 * state and the tick together choose the label colour. User flips update the state first and then
 * notify the owner.
 */
using System;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu;

internal partial class ModToggle : IUiElement {
  private readonly UiBuilder m_builder;
  private readonly Action m_onToggle;
  private readonly SwitchBtn m_toggleBtn;
  private bool m_isOn;
  public ModToggle.State ModState;

  public GameObject GameObject => m_toggleBtn.GameObject;

  public RectTransform RectTransform => m_toggleBtn.RectTransform;

  public ModToggle(UiBuilder builder, Action onToggle) {
    m_builder = builder;
    m_onToggle = onToggle;
    m_toggleBtn = builder.NewSwitchBtn()
      .SetFontSize(14)
      .SetOnToggleAction(onToggleInternal);
  }

  private void onToggleInternal(bool isOn) {
    // The state is stored before the callback runs, so the owner's IsSelected() check already sees
    // the new value.
    SetIsOn(isOn);
    m_onToggle();
  }

  public void SetIsOn(bool isOn) {
    this.m_isOn = isOn;
    this.m_toggleBtn.SetIsOn(isOn);
    // An installed mod keeps the normal text colour. A mod that is not installed uses the danger
    // colour when ticked and a fixed colour when unticked.
    this.m_toggleBtn.SetTextColor(this.ModState == ModToggle.State.Installed ? this.m_builder.Style.Global.Text.Color : (m_isOn ? this.m_builder.Style.Global.DangerClr : (ColorRgba) 0xB7B7B7));
  }

  public bool IsSelected() => this.m_isOn;

  public void SetMod(string name, ModToggle.State state, bool isOn) {
    // Set before SetIsOn, because SetIsOn chooses the colour from ModState.
    ModState = state;
    m_toggleBtn.SetText(new LocStrFormatted(name));
    SetIsOn(isOn);
  }

  internal enum State
  {
    Installed,
    NotInstalled,
    ModsLoadingDisabled,
  }
}
