/*
 * Builds input controls on Unity UI: a text field, a labelled switch, a dropdown and a slider.
 * Each wraps a Unity component added to its own GameObject, and each setter returns the control
 * for chaining. Values set from code go through the components' WithoutNotify methods, so the
 * registered change actions run only for the player's input. Slidder is the exception: it keeps
 * its general callback and calls it itself after setting a value. SwitchBtn and Dropdwn take their
 * default text styles from the builder's global style.
 */
using System;
using System.Collections.Generic;
using Brarario.Localization;
using Brarario.Unity.UiFramework.Styles;
using Brarario.Unity.UserInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Brarario.Unity.UiFramework.Components {
  public class TxtField : UiComponent {
    private readonly CustomInputField m_input;
    private readonly Image m_background;
    private readonly Txt m_text;
    private readonly Txt m_placeholder;

    public TxtField(string name, IUiElement parent) : base(name, parent) {
      m_background = GameObject.AddComponent<Image>();
      // The placeholder is created before the text, so the text, as the later sibling, draws above
      // it. Both are inset 5 from left and right.
      m_placeholder = new Txt("Placeholder", this).SetAlignment(TextAnchor.MiddleLeft).PutTo(this, Offset.LeftRight(5));
      m_text = new Txt("Text", this).SetAlignment(TextAnchor.MiddleLeft).PutTo(this, Offset.LeftRight(5));
      m_input = GameObject.AddComponent<CustomInputField>();
      // The input field draws its typed text through this component and shows the placeholder
      // while the text is empty.
      m_input.textComponent = m_text.Text;
      m_input.placeholder = m_placeholder.Text;
    }

    public TxtField SetStyle(TxtFieldStyle style) {
      m_text.SetTextStyle(style.Text);
      // The placeholder uses the same text style in italics.
      m_placeholder.SetTextStyle(style.Text.Extend(fontStyle: FontStyle.Italic));
      return SetBackgroundColor(style.BackgroundClr);
    }

    public TxtField SetPlaceholderText(string text) {
      m_placeholder.SetText(text);
      return this;
    }

    public TxtField SetPlaceholderText(LocStrFormatted text) => SetPlaceholderText(text.Value);

    public TxtField SetCharLimit(int limit) {
      m_input.characterLimit = limit;
      return this;
    }

    public TxtField SetBackgroundColor(ColorRgba color) {
      m_background.color = color.ToColor();
      return this;
    }

    public TxtField SetTextColor(ColorRgba color) {
      m_text.SetColor(color);
      return this;
    }

    /// <summary>
    /// Sets the text without raising the value-changed action.
    /// </summary>
    public TxtField SetText(string text) {
      m_input.SetTextWithoutNotify(text);
      return this;
    }

    public string GetText() => m_input.text;

    /// <summary>
    /// The text can't be typed into; the field still takes clicks.
    /// </summary>
    public TxtField SetReadonly() {
      m_input.readOnly = true;
      return this;
    }

    /// <summary>
    /// Neither typing nor clicking does anything while isReadonly holds.
    /// </summary>
    public TxtField SetReadonlyReally(bool isReadonly) {
      m_input.readOnly = isReadonly;
      m_input.interactable = !isReadonly;
      return this;
    }

    public TxtField SetOnValueChangedAction(Action onValueChanged) {
      // The input's new string is dropped, so the action must call GetText to read it.
      m_input.onValueChanged.AddListener(_ => onValueChanged());
      return this;
    }

    /// <summary>
    /// Makes the field editable, with the caret moved to the end of the text when it gets focus.
    /// </summary>
    public TxtField Activate() {
      m_input.interactable = true;
      m_input.EnableSelectionOnFocus();
      return this;
    }

    public TxtField Focus() {
      m_input.ActivateInputField();
      return this;
    }

    public TxtField SelectAllText() {
      // Anchor 0 and focus at the length select the whole text; for "abc" that is 0 to 3.
      m_input.selectionAnchorPosition = 0;
      m_input.selectionFocusPosition = m_input.text.Length;
      return this;
    }

    /// <summary>
    /// Goes through SetText, so clearing the field raises no value-changed action.
    /// </summary>
    public TxtField ClearInput() => SetText("");

    public TxtField OnClick(Action onClick) {
      Pointer.OnClick += _ => onClick();
      return this;
    }

    public TxtField OnRightClick(Action onRightClick) {
      Pointer.OnRightClick += onRightClick;
      return this;
    }

    public TxtField SetOnMouseEnterLeaveActions(Action onEnter, Action onLeave) {
      Pointer.OnEnter += onEnter;
      Pointer.OnExit += onLeave;
      return this;
    }
  }

  public class SwitchBtn : UiComponent {
    private readonly UiBuilder m_builder;
    private readonly Toggle m_toggle;
    private readonly Txt m_label;
    private Tooltip m_tooltip;

    public SwitchBtn(UiBuilder builder, string name, IUiElement parent) : base(name, parent) {
      m_builder = builder;
      m_toggle = GameObject.AddComponent<Toggle>();
      // The switch graphic sits 40 by 20 at the left, and the label starts at 50, leaving a gap of
      // 10.
      new IconContainer("Switch", this).SetIcon("Assets/Unity/UserInterface/General/Switch.svg").PutToLeftMiddleOf(this, new Vector2(40, 20));
      m_label = new Txt("Label", this).SetAlignment(TextAnchor.MiddleLeft).SetTextStyle(builder.Style.Global.Text).PutTo(this, Offset.Left(50));
    }

    public SwitchBtn SetFontSize(int fontSize) {
      // Writes straight to the Text, overriding the size from the style set in the constructor.
      m_label.Text.fontSize = fontSize;
      return this;
    }

    public SwitchBtn SetText(LocStrFormatted text) {
      m_label.SetText(text);
      return this;
    }

    public SwitchBtn SetTextColor(ColorRgba color) {
      m_label.SetColor(color);
      return this;
    }

    public SwitchBtn SetOnToggleAction(Action<bool> onToggle) {
      m_toggle.onValueChanged.AddListener(x => onToggle(x));
      return this;
    }

    /// <summary>
    /// Sets the state without raising the toggle action.
    /// </summary>
    public SwitchBtn SetIsOn(bool isOn) {
      m_toggle.SetIsOnWithoutNotify(isOn);
      return this;
    }

    public SwitchBtn AddTooltip(LocStr tooltip) {
      (m_tooltip ??= new Tooltip(m_builder, this)).SetText(tooltip);
      return this;
    }
  }

  public class Dropdwn : UiComponent {
    public const float HEIGHT = 28f;

    private readonly Dropdown m_dropdown;

    public Dropdwn(UiBuilder builder, string name, IUiElement parent) : base(name, parent) {
      GameObject.AddComponent<Image>().color = builder.Style.Global.ControlBg.ToColor();
      Label = new Txt("Label", this).SetAlignment(TextAnchor.MiddleLeft).SetTextStyle(builder.Style.Global.TextControls).PutTo(this, Offset.LeftRight(10));
      m_dropdown = GameObject.AddComponent<Dropdown>();
      // With the Label as caption, the Dropdown writes the chosen option's text into it.
      m_dropdown.captionText = Label.Text;
    }

    public Txt Label { get; }

    public Dropdwn AddOptions(List<string> options) {
      m_dropdown.AddOptions(options);
      return this;
    }

    public Dropdwn OnValueChange(Action<int> onValueChange) {
      // The action receives the index of the chosen option.
      m_dropdown.onValueChanged.AddListener(x => onValueChange(x));
      return this;
    }

    public Dropdwn SetValueWithoutNotify(int index) {
      m_dropdown.SetValueWithoutNotify(index);
      return this;
    }

    public Dropdwn SetLabelTextColor(ColorRgba color) {
      Label.SetColor(color);
      return this;
    }
  }

  public class Slidder : UiComponent {
    private readonly Slider m_slider;
    private readonly Image m_background;
    private readonly Image m_fill;
    private Action<float> m_onValueChange;

    public Slidder(string name, IUiElement parent) : base(name, parent) {
      m_background = GameObject.AddComponent<Image>();
      // The fill is a child panel that fills the slider; SimpleSlider recolors its Image.
      m_fill = new Panel("Fill", this).PutTo(this).GameObject.GetComponent<Image>();
      m_slider = GameObject.AddComponent<Slider>();
    }

    public Slidder SimpleSlider(SliderStyle style) {
      m_background.color = style.BackgroundClr.ToColor();
      m_fill.color = style.FillClr.ToColor();
      return this;
    }

    public Slidder SetValuesRange(float min, float max) {
      m_slider.minValue = min;
      m_slider.maxValue = max;
      return this;
    }

    /// <summary>
    /// onValueChange runs on every change, SetValue included; onValueChangedByUser only when the
    /// player moves the slider.
    /// </summary>
    public Slidder OnValueChange(Action<float> onValueChange, Action<float> onValueChangedByUser) {
      // SetValue reports only to the onValueChange from the latest call, while every call adds
      // another listener.
      m_onValueChange = onValueChange;
      m_slider.onValueChanged.AddListener(x => {
        onValueChange(x);
        onValueChangedByUser(x);
      });
      return this;
    }

    public Slidder SetValue(float value) {
      // No listener fires, so the player-only callback stays silent. The stored callback then gets
      // the slider's value, which the Slider has clamped to its range: with range 0 to 1,
      // SetValue(1.5) reports 1.
      m_slider.SetValueWithoutNotify(value);
      m_onValueChange?.Invoke(m_slider.value);
      return this;
    }
  }
}
