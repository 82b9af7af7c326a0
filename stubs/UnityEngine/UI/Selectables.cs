// Stand-in for Unity's UI controls. They keep their values and raise their events as Unity does;
// a Button invokes onClick only while it is active and interactable.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public class Selectable : UIBehaviour {
    public bool interactable { get; set; } = true;

    public Graphic targetGraphic { get; set; }

    public bool IsInteractable() => interactable && isActiveAndEnabled;
  }

  public class Button : Selectable, IPointerClickHandler {
    public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

    public virtual void OnPointerClick(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) {
        onClick.Invoke();
      }
    }
  }

  public class Toggle : Selectable, IPointerClickHandler {
    public class ToggleEvent : UnityEvent<bool> { }

    private bool m_isOn;

    public ToggleEvent onValueChanged { get; } = new ToggleEvent();

    public bool isOn {
      get => m_isOn;
      set {
        if (m_isOn != value) {
          m_isOn = value;
          onValueChanged.Invoke(value);
        }
      }
    }

    public void SetIsOnWithoutNotify(bool value) => m_isOn = value;

    public void OnPointerClick(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) {
        isOn = !isOn;
      }
    }
  }

  public class InputField : Selectable, IPointerClickHandler, IDeselectHandler {
    public class OnChangeEvent : UnityEvent<string> { }

    private string m_text = "";

    public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

    public Text textComponent { get; set; }
    public Graphic placeholder { get; set; }
    public int characterLimit { get; set; }
    public bool readOnly { get; set; }
    public bool isFocused { get; private set; }
    public int caretPosition { get; set; }
    public int selectionAnchorPosition { get; set; }
    public int selectionFocusPosition { get; set; }

    public string text {
      get => m_text;
      set {
        string old = m_text;
        SetTextWithoutNotify(value);
        if (old != m_text) {
          onValueChanged.Invoke(m_text);
        }
      }
    }

    public void SetTextWithoutNotify(string value) {
      value ??= "";
      m_text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
      if (textComponent != null) {
        textComponent.text = m_text;
      }
    }

    /// <summary>
    /// Here isFocused turns true at once. Unity activates the field on its next update.
    /// </summary>
    public void ActivateInputField() => isFocused = true;

    public void DeactivateInputField() => isFocused = false;

    public void MoveTextEnd(bool shift) {
      caretPosition = m_text.Length;
      selectionFocusPosition = m_text.Length;
      if (!shift) {
        selectionAnchorPosition = m_text.Length;
      }
    }

    public virtual void OnDeselect(BaseEventData eventData) => DeactivateInputField();

    public virtual void OnPointerClick(PointerEventData eventData) {
      if (IsInteractable()) {
        ActivateInputField();
      }
    }

    protected virtual void LateUpdate() { }
  }

  public class Dropdown : Selectable {
    public class DropdownEvent : UnityEvent<int> { }

    public class OptionData {
      public OptionData(string text) {
        this.text = text;
      }

      public string text { get; set; }
    }

    private int m_value;

    public List<OptionData> options { get; } = new List<OptionData>();

    public DropdownEvent onValueChanged { get; } = new DropdownEvent();

    public Text captionText { get; set; }

    public int value {
      get => m_value;
      set {
        int old = m_value;
        SetValueWithoutNotify(value);
        if (old != m_value) {
          onValueChanged.Invoke(m_value);
        }
      }
    }

    public void SetValueWithoutNotify(int input) {
      m_value = Math.Clamp(input, 0, Math.Max(0, options.Count - 1));
      RefreshShownValue();
    }

    public void AddOptions(List<string> texts) {
      texts.ForEach(x => options.Add(new OptionData(x)));
      RefreshShownValue();
    }

    public void RefreshShownValue() {
      if (captionText != null) {
        captionText.text = m_value < options.Count ? options[m_value].text : "";
      }
    }
  }

  public class Slider : Selectable {
    public class SliderEvent : UnityEvent<float> { }

    private float m_value;

    public SliderEvent onValueChanged { get; } = new SliderEvent();

    public float minValue { get; set; }
    public float maxValue { get; set; } = 1f;

    public float value {
      get => m_value;
      set {
        float old = m_value;
        SetValueWithoutNotify(value);
        if (old != m_value) {
          onValueChanged.Invoke(m_value);
        }
      }
    }

    /// <summary>
    /// Math.Clamp throws when minValue is greater than maxValue. Unity's slider does not throw in
    /// that case.
    /// </summary>
    public void SetValueWithoutNotify(float input) => m_value = Math.Clamp(input, minValue, maxValue);
  }

  public class ScrollRect : UIBehaviour {
    public RectTransform content { get; set; }
    public RectTransform viewport { get; set; }
    public bool vertical { get; set; } = true;
    public bool horizontal { get; set; } = true;
    public float scrollSensitivity { get; set; } = 1f;
    public float decelerationRate { get; set; } = 0.135f;
    /// <summary>
    /// This is only a stored number and never moves the content. In Unity it is computed from the
    /// content's position.
    /// </summary>
    public float verticalNormalizedPosition { get; set; } = 1f;
  }
}
