/*
 * TabsContainer lays a row of buttons over a content panel; each AddTab builds a Tab inside that
 * panel, hidden, and adds a button that switches to it. Only the current tab is active, and only
 * it gets the RenderUpdate and SyncUpdate calls the container forwards, so a hidden tab's updaters
 * do not run. Switching hides the old tab before showing the new one, and showing runs the new
 * tab's updaters at once so it opens with fresh values.
 */
using System;
using Brarario.Collections;
using Brarario.Core;
using Brarario.Core.Syncers;
using Brarario.Localization;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Style;
using UnityEngine;

namespace Brarario.Unity.UiFramework.Components.Tabs {
  /// <summary>
  /// A page of a TabsContainer, built when it is added. Its updaters run on each render update, or
  /// on each sync update unless its frequency is EveryFrame.
  /// </summary>
  public abstract class Tab : IUiElement {
    private readonly string m_name;
    private readonly SyncFrequency m_frequency;
    /// <summary>
    /// Run in the order they were added; nothing in Tab removes an updater once added.
    /// </summary>
    private readonly Lyst<IUiUpdater> m_updaters = new Lyst<IUiUpdater>();

    protected Tab(string name, SyncFrequency frequency = SyncFrequency.EveryFrame) {
      m_name = name;
      m_frequency = frequency;
    }

    public event Action OnShowStart;

    public event Action OnHide;

    public GameObject GameObject { get; private set; }

    public RectTransform RectTransform { get; private set; }

    public UiBuilder Builder { get; private set; }

    public UiStyle Style => Builder.Style;

    /// <summary>
    /// Uses activeInHierarchy, so this is false while the container or any ancestor is hidden, even
    /// for the current tab.
    /// </summary>
    public bool IsVisible => GameObject != null && GameObject.activeInHierarchy;

    protected abstract void BuildUi();

    /// <summary>
    /// EveryFrame tabs update here and any other frequency updates in SyncUpdate, so each updater
    /// runs on only one of the two paths.
    /// </summary>
    public virtual void RenderUpdate(GameTime gameTime) {
      if (m_frequency == SyncFrequency.EveryFrame) {
        runUpdaters();
      }
    }

    public virtual void SyncUpdate(GameTime gameTime) {
      if (m_frequency != SyncFrequency.EveryFrame) {
        runUpdaters();
      }
    }

    public void AddUpdater(IUiUpdater updater) => m_updaters.Add(updater);

    /// <summary>
    /// For a Tab this instance method is chosen over the SetHeight extension, so it returns nothing
    /// and tells no stack container about the change.
    /// </summary>
    public void SetHeight(float height) => RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

    private void runUpdaters() {
      foreach (IUiUpdater updater in m_updaters) {
        updater.Update();
      }
    }

    /// <summary>
    /// Called from TabsContainer.AddTab; until it runs GameObject, RectTransform and Builder are
    /// null, so SetShown or SetHeight would throw.
    /// </summary>
    internal void Build(UiBuilder builder, IUiElement parent) {
      Builder = builder;
      GameObject = new GameObject(m_name);
      RectTransform = GameObject.AddComponent<RectTransform>();
      // Takes the parent's height at this moment, e.g. 400 - 40 = 360 in a 400-high TabsContainer
      // whose header is 40 high.
      this.PutToTopOf(parent, parent.GetHeight());
      // Deactivated before BuildUi, so the content is built hidden and only SetShown(true) reveals
      // it.
      GameObject.SetActive(false);
      BuildUi();
    }

    internal void SetShown(bool isShown) {
      GameObject.SetActive(isShown);
      if (isShown) {
        // OnShowStart fires after activation and before the updaters run, so handlers can prepare
        // state the updaters read.
        OnShowStart?.Invoke();
        runUpdaters();
      }
      else {
        OnHide?.Invoke();
      }
    }
  }

  /// <summary>
  /// Tab buttons in a row on top and the page of the selected tab below; one tab shows at a time.
  /// </summary>
  public class TabsContainer : UiComponent {
    private const float HEADER_HEIGHT = 40f;

    private readonly UiBuilder m_builder;
    private readonly StackContainer m_header;
    private readonly Panel m_content;
    /// <summary>
    /// Kept in add order; SwitchToTab walks it to restyle every button.
    /// </summary>
    private readonly Lyst<(Tab tab, Btn btn)> m_tabs = new Lyst<(Tab, Btn)>();
    /// <summary>
    /// Null until the first AddTab, which then selects that tab.
    /// </summary>
    private Tab m_current;

    public TabsContainer(UiBuilder builder, int width, int height, IUiElement parent) : base("TabsContainer", parent) {
      m_builder = builder;
      this.SetSize(new Vector2(width, height));
      // The header is a left-to-right stack 40 high along the top; the content panel fills the
      // rest below it.
      m_header = new StackContainer("TabButtons", this).SetStackingDirection(StackContainer.Direction.LeftToRight).PutToTopOf(this, HEADER_HEIGHT);
      m_content = new Panel("TabContent", this).PutTo(this, Offset.Top(HEADER_HEIGHT));
    }

    public TabsContainer AddTab(LocStrFormatted title, IconStyle? icon, Tab tab) {
      // The click handler captures this tab, so each button selects its own tab.
      Btn btn = m_builder.NewBtn(tab.GetType().Name + "Btn", m_header).SetButtonStyle(m_builder.Style.Global.ListMenuBtn).SetText(title).OnClick(() => SwitchToTab(tab));
      if (icon.HasValue) {
        btn.SetIcon(icon.Value.AssetPath, new Vector2(20, 20));
      }
      btn.AppendTo(m_header, btn.GetOptimalWidth());
      m_tabs.Add((tab, btn));
      // Built after its button exists; only the first tab is then selected, later ones stay hidden
      // as Build leaves them.
      tab.Build(m_builder, m_content);
      if (m_current == null) {
        SwitchToTab(tab);
      }
      return this;
    }

    public void SwitchToTab(Tab tab) {
      // Reselecting the current tab does nothing, so its OnHide and OnShowStart do not fire again.
      if (m_current == tab) {
        return;
      }
      // The old tab's OnHide fires before the new tab's OnShowStart; the tab must already be
      // added, or its GameObject is null.
      m_current?.SetShown(false);
      m_current = tab;
      foreach ((Tab t, Btn btn) in m_tabs) {
        btn.SetButtonStyle(t == tab ? m_builder.Style.Global.PrimaryBtn : m_builder.Style.Global.ListMenuBtn);
      }
      tab.SetShown(true);
    }

    /// <summary>
    /// Only the current tab is updated; before any tab is added these calls do nothing.
    /// </summary>
    public void RenderUpdate(GameTime gameTime) => m_current?.RenderUpdate(gameTime);

    public void SyncUpdate(GameTime gameTime) => m_current?.SyncUpdate(gameTime);
  }
}
