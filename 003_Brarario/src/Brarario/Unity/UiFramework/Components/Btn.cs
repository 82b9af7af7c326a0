/*
 * Builds a clickable button with a background image, a text child, an optional icon and an
 * optional tooltip. Every setter returns the button, so calls can be chained. Click actions are
 * added to Unity's Button, which plays an optional sound before each action. Clicks on a disabled
 * button come in through the pointer events instead. The icon size set by SetIcon is kept so that
 * GetOptimalWidth can make room for it next to the text.
 */
using System;
using Brarario.Localization;
using Brarario.Unity.Audio;
using Brarario.Unity.UserInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarario.Unity.UiFramework.Components {
  public class Btn : UiComponent {
    private const float HEIGHT = 30f;
    private const float PADDING = 10f;
    private const string ERROR_SOUND = "Assets/Unity/UserInterface/Audio/Error.prefab";

    private readonly UiBuilder m_builder;
    private readonly Button m_button;
    private readonly Image m_background;
    private readonly Txt m_text;
    private IconContainer m_icon;
    private Vector2 m_iconSize;
    private Tooltip m_tooltip;

    public Btn(UiBuilder builder, string name, IUiElement parent) : base(name, parent) {
      m_builder = builder;
      m_background = GameObject.AddComponent<Image>();
      m_button = GameObject.AddComponent<Button>();
      // Unity's Button tints its target graphic on hover and press, so pointing it at the
      // background makes those changes show on the button.
      m_button.targetGraphic = m_background;
      // The text fills the whole button until SetIcon with a size insets it.
      m_text = new Txt("Text", this).SetAlignment(TextAnchor.MiddleCenter).PutTo(this);
    }

    public bool IsEnabled => m_button.interactable;

    public Btn SetText(string text) {
      m_text.SetText(text);
      return this;
    }

    public Btn SetText(LocStrFormatted text) => SetText(text.Value);

    /// <summary>
    /// Adds an action run on each click while the button is enabled; clickSound is played with it.
    /// replaceExisting drops the actions added before.
    /// </summary>
    public Btn OnClick(Action onClick, Option<string> clickSound = default, bool replaceExisting = false) {
      if (replaceExisting) {
        // Drops the listeners added by earlier OnClick calls, so only the new action runs.
        m_button.onClick.RemoveAllListeners();
      }
      // Unity's Button raises onClick only while it is interactable, so actions and sounds run
      // only while the button is enabled.
      m_button.onClick.AddListener(() => {
        if (clickSound.HasValue) {
          m_builder.AudioDb.GetClonedAudio(clickSound.Value, AudioChannel.UserInterface).Play();
        }
        onClick();
      });
      return this;
    }

    public Btn SetButtonStyle(BtnStyle style) {
      if (style.Text.HasValue) {
        m_text.SetTextStyle(style.Text.Value);
      }
      // With no BackgroundClr the default ColorRgba has every byte zero, alpha included, so the
      // background becomes fully transparent.
      m_background.color = (style.BackgroundClr ?? default).ToColor();
      return this;
    }

    public Btn SetIcon(string assetPath, Offset? padding) {
      // The icon fills the button inside the padding. Its size is zeroed so that GetOptimalWidth
      // counts only the text.
      icon().SetIcon(assetPath).PutTo(this, padding ?? default);
      m_iconSize = Vector2.zero;
      return this;
    }

    /// <summary>
    /// The icon goes before the text, or after it when placeIconRight.
    /// </summary>
    public Btn SetIcon(string assetPath, Vector2 size, bool placeIconRight = false) {
      icon().SetIcon(assetPath, true);
      m_iconSize = size;
      if (placeIconRight) {
        m_icon.PutToRightMiddleOf(this, size, Offset.Right(PADDING));
        // The text moves past the icon by the icon's width plus padding, so a 20-wide icon insets
        // the text by 30.
        m_text.PutTo(this, Offset.Right(size.x + PADDING));
      }
      else {
        m_icon.PutToLeftMiddleOf(this, size, Offset.Left(PADDING));
        m_text.PutTo(this, Offset.Left(size.x + PADDING));
      }
      return this;
    }

    public Btn AddToolTip(LocStr tooltip) {
      AddToolTipAndReturn().SetText(tooltip);
      return this;
    }

    /// <summary>
    /// One Tooltip per button, made on the first call and reused, so repeated calls don't stack
    /// tooltips.
    /// </summary>
    public Tooltip AddToolTipAndReturn() => m_tooltip ??= new Tooltip(m_builder, this);

    public Btn TextBestFitEnabled(int maxSize) {
      m_text.BestFitEnabled(maxSize);
      return this;
    }

    public Btn DropShadow() {
      GameObject.AddComponent<Shadow>();
      return this;
    }

    public Btn SetOnMouseEnterLeaveActions(Action onEnter, Action onLeave) {
      Pointer.OnEnter += onEnter;
      Pointer.OnExit += onLeave;
      return this;
    }

    public Btn SetTextAlignment(TextAnchor alignment) {
      m_text.SetAlignment(alignment);
      return this;
    }

    /// <summary>
    /// A click on the disabled button plays the error sound.
    /// </summary>
    public Btn PlayErrorSoundWhenDisabled() {
      // Uses the pointer's click event because a non-interactable Button raises no onClick. Only
      // the left button plays the sound.
      Pointer.OnClick += e => {
        if (!IsEnabled && e.button == PointerEventData.InputButton.Left) {
          m_builder.AudioDb.GetClonedAudio(ERROR_SOUND, AudioChannel.UserInterface).Play();
        }
      };
      return this;
    }

    public Btn SetTargetGraphic(Graphic graphic) {
      m_button.targetGraphic = graphic;
      return this;
    }

    public Btn SetEnabled(bool isEnabled) {
      m_button.interactable = isEnabled;
      return this;
    }

    /// <summary>
    /// The size that fits the text and the icon with padding.
    /// </summary>
    public Vector2 GetOptimalSize() => new Vector2(GetOptimalWidth(), HEIGHT);

    /// <summary>
    /// For example, text 60 wide with a 20-wide icon gives 60 + 20 + 30 = 110.
    /// </summary>
    public float GetOptimalWidth() => m_text.GetPreferedWidth() + m_iconSize.x + 3 * PADDING;

    /// <summary>
    /// Made lazily once and shared by both SetIcon overloads.
    /// </summary>
    private IconContainer icon() => m_icon ??= new IconContainer("Icon", this);
  }

  /// <summary>
  /// A drop shadow under an element.
  /// </summary>
  internal class Shadow : MonoBehaviour { }
}
