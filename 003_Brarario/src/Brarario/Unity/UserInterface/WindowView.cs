/*
 * WindowView builds, on the first BuildUi, a root stretched over the main canvas that holds a
 * centered window of title bar, optional footer and content panel; the window is sized as content
 * size plus title and footer heights and recentred whenever the content size changes. Subclasses
 * fill the content panel in BuildWindowContent while the root is still inactive. DialogView
 * instead builds in its constructor a darkened root and a stack of message, file name, extra
 * container and button row, and sizes the dialog to that stack each time it is shown.
 */
using System;
using Brarario.Core;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface.Style;
using UnityEngine;
using UnityEngine.UI;

namespace Brarario.Unity.UserInterface {
  /// <summary>
  /// A window with a title bar, a close button and a content panel, built once by BuildUi (or by
  /// the first Show after it got its builder). The close button runs OnCloseButtonClick when set,
  /// else hides the window.
  /// </summary>
  public abstract class WindowView : IUiElement {
    public enum FooterStyle {
      None,
      Round,
    }

    private const float TITLE_HEIGHT = 40f;
    private const float FOOTER_HEIGHT = 20f;

    private readonly string m_name;
    private readonly FooterStyle m_footerStyle;
    private readonly bool m_darkenBackground;
    private Panel m_window;
    private Panel m_content;
    private Txt m_title;
    /// <summary>
    /// The default 600 by 400 content gives a 600 by 440 window, or 600 by 460 with a Round footer.
    /// </summary>
    private Vector2 m_contentSize = new Vector2(600, 400);

    /// <summary>
    /// darkenBackground dims everything behind the window.
    /// </summary>
    protected WindowView(string name, FooterStyle footerStyle = FooterStyle.None, bool darkenBackground = false) {
      // Only stores options; nothing exists in the scene until BuildUi.
      m_name = name;
      m_footerStyle = footerStyle;
      m_darkenBackground = darkenBackground;
    }

    public event Action OnShowStart;

    public GameObject GameObject { get; private set; }

    public RectTransform RectTransform { get; private set; }

    public UiBuilder Builder { get; private set; }

    public UiStyle Style => Builder.Style;

    public Option<Action> OnCloseButtonClick { get; private set; }

    public bool IsVisible => GameObject != null && GameObject.activeSelf;

    protected abstract void BuildWindowContent();

    public void BuildUi(UiBuilder builder) {
      // A second call returns at once, so the content is built only once per view.
      if (GameObject != null) {
        return;
      }
      Builder = builder;
      // The root is stretched over the whole canvas, so the optional darkening covers everything
      // behind the window.
      Panel root = builder.NewPanel(m_name).PutTo(builder.MainCanvas);
      if (m_darkenBackground) {
        root.SetBackground(ColorRgba.Black.SetA(160));
      }
      GameObject = root.GameObject;
      RectTransform = root.RectTransform;
      m_window = builder.NewPanel("Window", root).SetBackground(Style.Global.WindowBg);
      Panel titleBar = builder.NewPanel("TitleBar", m_window).SetBackground(Style.Global.TitleBarBg).PutToTopOf(m_window, TITLE_HEIGHT);
      // The 50 right inset keeps the title text clear of the close button, which spans 5 to 35
      // from the title bar's right edge.
      m_title = builder.NewTxt("Title").SetTextStyle(Style.Global.Title).SetAlignment(TextAnchor.MiddleLeft).PutTo(titleBar, Offset.Left(15) + Offset.Right(50));
      builder.NewBtn("Close", titleBar).SetText("X").OnClick(onCloseClick).PutToRightMiddleOf(titleBar, new Vector2(30, 30), Offset.Right(5));
      float footer = m_footerStyle == FooterStyle.Round ? FOOTER_HEIGHT : 0;
      if (footer > 0) {
        builder.NewPanel("Footer", m_window).SetBackground(Style.Global.TitleBarBg).PutToBottomOf(m_window, footer);
      }
      // Content fills the window between the title bar and the footer; with no footer the bottom
      // inset is 0.
      m_content = builder.NewPanel("Content", m_window).PutTo(m_window, Offset.Top(TITLE_HEIGHT) + Offset.Bottom(footer));
      // Called now that m_window exists, so a content size set before BuildUi takes effect here.
      layoutWindow();
      // Hidden before BuildWindowContent, so the subclass's content is built inactive and appears
      // only on Show.
      GameObject.SetActive(false);
      BuildWindowContent();
    }

    /// <summary>
    /// m_title is null before BuildUi, so setting a title first throws.
    /// </summary>
    public void SetTitle(string title) => m_title.SetText(title);

    public void SetTitle(LocStrFormatted title) => m_title.SetText(title);

    public void SetContentSize(Vector2 size) {
      m_contentSize = size;
      layoutWindow();
    }

    public void SetContentSize(float width, float height) => SetContentSize(new Vector2(width, height));

    /// <summary>
    /// Centers the window on the screen; shouldAdjustSize also shrinks it to fit the screen.
    /// </summary>
    public void PositionSelfToCenter(bool shouldAdjustSize = false) {
      if (shouldAdjustSize) {
        ClipWindowHeightToScreenSize(m_contentSize.x, m_contentSize.y);
      }
      layoutWindow();
    }

    public Panel GetContentPanel() => m_content;

    public void ClipWindowHeightToScreenSize(float width, float height) {
      // Takes each dimension as the smaller of the request and the screen room; on a 1920 by 1080
      // screen the room is 1920 by 1080 - 40 - 20 = 1020, so 600 by 1200 becomes 600 by 1020.
      Vector2 max = ResolveWindowSize(0);
      SetContentSize(Math.Min(width, max.x), Math.Min(height, max.y));
    }

    /// <summary>
    /// The largest content size that leaves the given margin around the window on the screen.
    /// </summary>
    public Vector2 ResolveWindowSize(float margin) =>
      new Vector2(Screen.width - 2 * margin, Screen.height - 2 * margin - TITLE_HEIGHT - FOOTER_HEIGHT);

    /// <summary>
    /// ResolveWindowSize in UI units, for screens taller than the 1080 pixels the UI is made for.
    /// </summary>
    public Vector2 ResolveWindowSizeWithScale(float margin) => ResolveWindowSize(margin) / Math.Max(1f, Screen.height / 1080f);

    public void SetOnCloseButtonClickAction(Action action) => OnCloseButtonClick = action;

    public virtual void Show() {
      // Throws InvalidOperationException when BuildUi never ran; otherwise BuildUi returns at once
      // because the root already exists.
      BuildUi(Builder ?? throw new InvalidOperationException($"{m_name} is shown before BuildUi."));
      GameObject.SetActive(true);
      // Moved to last sibling under the canvas, so the window draws over UI created before it.
      RectTransform.SetAsLastSibling();
      OnShowStart?.Invoke();
    }

    public void Hide() {
      GameObject?.SetActive(false);
    }

    public virtual void RenderUpdate(GameTime gameTime) { }

    public virtual void SyncUpdate(GameTime gameTime) { }

    private void onCloseClick() {
      // An action given replaces the default hiding, so a handler that wants the window closed
      // must hide it itself.
      if (OnCloseButtonClick.HasValue) {
        OnCloseButtonClick.Value();
      }
      else {
        Hide();
      }
    }

    private void layoutWindow() {
      // Before BuildUi there is no window to place; BuildUi calls this again once it exists.
      if (m_window == null) {
        return;
      }
      float footer = m_footerStyle == FooterStyle.Round ? FOOTER_HEIGHT : 0;
      m_window.PutToCenterMiddleOf(this, new Vector2(m_contentSize.x, m_contentSize.y + TITLE_HEIGHT + footer));
    }
  }

  /// <summary>
  /// A modal message with a row of buttons, over everything else. Subclasses add their buttons in
  /// their constructor and may add content to Container.
  /// </summary>
  public abstract class DialogView : IUiElement {
    private const float WIDTH = 500f;

    private readonly Panel m_dialog;
    private readonly Txt m_message;
    private readonly Txt m_fileName;
    private readonly StackContainer m_buttons;
    private readonly StackContainer m_layout;

    protected DialogView(UiBuilder builder) {
      Builder = builder;
      Panel root = builder.NewPanel(GetType().Name).SetBackground(ColorRgba.Black.SetA(160)).PutTo(builder.MainCanvas);
      GameObject = root.GameObject;
      RectTransform = root.RectTransform;
      m_dialog = builder.NewPanel("Dialog", root).SetBackground(builder.Style.Global.WindowBg);
      // Placed at the top with height 0; updateSize later gives the dialog the stack's dynamic
      // height.
      m_layout = builder.NewStackContainer("Layout", m_dialog).SetSizeMode(StackContainer.SizeMode.Dynamic)
        .SetInnerPadding(Offset.All(15)).SetItemSpacing(10).PutToTopOf(m_dialog, 0);
      // Appended in order: the 60-high message, the 30-high file name, Container, then the 36-high
      // button row.
      m_message = builder.NewTxt("Message").SetAlignment(TextAnchor.MiddleCenter).AppendTo(m_layout, 60f);
      m_fileName = builder.NewTxt("FileName").SetTextStyle(builder.Style.Global.Title).SetAlignment(TextAnchor.MiddleCenter).AppendTo(m_layout, 30f);
      // Hidden until SetSaveFileNameAndShow; Hide also relayouts the layout stack.
      m_fileName.Hide();
      Container = builder.NewStackContainer("Container").SetSizeMode(StackContainer.SizeMode.Dynamic).AppendTo(m_layout, 0f);
      m_buttons = builder.NewStackContainer("Buttons").SetStackingDirection(StackContainer.Direction.LeftToRight).SetItemSpacing(10)
        .AppendTo(m_layout, 36f);
      // Also runs on every Show, so content a subclass adds later still counts.
      updateSize();
      GameObject.SetActive(false);
    }

    public GameObject GameObject { get; }

    public RectTransform RectTransform { get; }

    public UiBuilder Builder { get; }

    protected StackContainer Container { get; }

    public Btn AppendBtnDanger(LocStrFormatted text) => appendBtn(text, Builder.Style.Global.DangerBtn);

    public Btn AppendBtnGeneral(LocStrFormatted text) => appendBtn(text, Builder.Style.Global.GeneralBtn);

    public void HighlightAsDanger() => m_dialog.SetBorderStyle(new UiFramework.Styles.BorderStyle(Builder.Style.Global.DangerClr, 2));

    public void HighlightAsSuccess() => m_dialog.SetBorderStyle(new UiFramework.Styles.BorderStyle(Builder.Style.Global.GreenForDark, 2));

    public void HighlightAsGeneral() => m_dialog.SetBorderStyle(new UiFramework.Styles.BorderStyle(Builder.Style.Global.DefaultPanelTextColor, 2));

    public void SetMessage(LocStrFormatted message) => m_message.SetText(message);

    /// <summary>
    /// Shows the dialog about the named save file, its name under the message.
    /// </summary>
    public void SetSaveFileNameAndShow(string fileName) {
      // Nothing in this class hides the name again, so later Show calls keep it visible.
      m_fileName.SetText(fileName).Show();
      Show();
    }

    public void Show() {
      updateSize();
      GameObject.SetActive(true);
      RectTransform.SetAsLastSibling();
    }

    public void Hide() => GameObject.SetActive(false);

    public bool IsVisible() => GameObject.activeSelf;

    private Btn appendBtn(LocStrFormatted text, BtnStyle style) {
      Btn btn = Builder.NewBtn("Button", m_buttons).SetButtonStyle(style).SetText(text);
      // At least 120 wide: an optimal width of 90 gives 120, while 150 stays 150.
      return btn.AppendTo(m_buttons, Math.Max(120, btn.GetOptimalWidth()));
    }

    private void updateSize() {
      // Container's height is updated first, so the layout's dynamic height read next includes it.
      m_layout.UpdateItemHeight(Container, Container.GetDynamicHeight());
      m_dialog.PutToCenterMiddleOf(this, new Vector2(WIDTH, m_layout.GetDynamicHeight()));
    }
  }
}
