/*
 * Tests the UI builder's widgets: stack layout, button click gating, tab switching and dropdown
 * notification. xUnit creates a new class instance for each test, so the constructor's host reset
 * and fresh builder run before every test. Clicks are simulated by calling pointer handlers
 * directly rather than through raycasts.
 */
using System.Collections.Generic;
using Brarario.Unity.Audio;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using Brarario.Unity.UserInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace BrararioTests.UiFramework {
  public class UiFrameworkTests {
    private readonly UiBuilder m_builder;

    public UiFrameworkTests() {
      StandInHost.Reset();
      m_builder = new UiBuilder(new AudioDb());
    }

    [Fact]
    public void StackContainer_stacks_items_and_skips_hidden_ones() {
      StackContainer stack = m_builder.NewStackContainer("Stack").SetSizeMode(StackContainer.SizeMode.Dynamic)
        .SetInnerPadding(Offset.Top(5)).SetItemSpacing(10).PutToTopOf(m_builder.MainCanvas, 0);
      Panel a = m_builder.NewPanel("A").AppendTo(stack, 20f);
      Panel b = m_builder.NewPanel("B").AppendTo(stack, 30f, Offset.Top(2));
      Panel c = m_builder.NewPanel("C").AppendTo(stack, new Vector2(50, 40), ContainerPosition.MiddleOrCenter);

      // Dynamic height is the inner top padding, each item's height and top offset, and the
      // spacing after each item: 5 + 20 + 10 + 2 + 30 + 10 + 40 = 117.
      Assert.Equal(5 + 20 + 10 + 2 + 30 + 10 + 40, stack.GetDynamicHeight());
      Assert.Equal(stack.GetDynamicHeight(), stack.GetHeight());
      // B's top edge sits below the padding, A, one spacing and its own offset: -(5 + 20 + 10 + 2)
      // = -37.
      Assert.Equal(-37f, b.RectTransform.offsetMax.y);
      Assert.Equal(50f, c.GetWidth());

      b.Hide();
      Assert.Equal(5 + 20 + 10 + 40, stack.GetDynamicHeight());
      // With B hidden, its height, offset and spacing drop out, so C moves up to -(5 + 20 + 10) =
      // -35.
      Assert.Equal(-35f, c.RectTransform.offsetMax.y);
      stack.SetItemVisibility(b, true);
      // Making B visible through the container restores C's position to -(5 + 20 + 10 + 2 + 30 +
      // 10) = -77.
      Assert.Equal(-77f, c.RectTransform.offsetMax.y);
    }

    [Fact]
    public void Disabled_or_hidden_button_ignores_clicks() {
      int clicks = 0;
      Btn btn = m_builder.NewBtn("Btn").OnClick(() => clicks++);
      click(btn);
      btn.SetEnabled(false);
      click(btn);
      btn.SetEnabled(true);
      btn.Hide();
      click(btn);
      // Only the first click, made while the button was enabled and shown, reaches the callback.
      Assert.Equal(1, clicks);
    }

    [Fact]
    public void TabsContainer_shows_one_tab_at_a_time() {
      var first = new TestTab("First");
      var second = new TestTab("Second");
      TabsContainer tabs = m_builder.NewTabsContainer(800, 600, m_builder.MainCanvas).AddTab(new Brarario.Localization.LocStrFormatted("1"), null, first)
        .AddTab(new Brarario.Localization.LocStrFormatted("2"), null, second);
      Assert.True(first.IsVisible);
      Assert.False(second.IsVisible);
      Assert.Equal(1, first.BuildCount);
      Assert.Equal(1, second.BuildCount);

      tabs.SwitchToTab(second);
      Assert.False(first.IsVisible);
      Assert.True(second.IsVisible);
      // The event list is static and is cleared by each TestTab constructor, so it holds only
      // events from after both tabs exist. Adding the tabs shows only the first one, and a switch
      // hides the old tab before showing the new one.
      Assert.Equal(new List<string> { "show First", "hide First", "show Second" }, TestTab.Events);
    }

    [Fact]
    public void Dropdown_SetValueWithoutNotify_does_not_notify() {
      var changes = new List<int>();
      Dropdwn dropdown = m_builder.NewDropdown("Dd", m_builder.MainCanvas).AddOptions(new List<string> { "a", "b", "c" }).OnValueChange(changes.Add);
      dropdown.SetValueWithoutNotify(2);
      Assert.Empty(changes);
      Assert.Equal("c", dropdown.Label.CurrentText);
      // Setting the Unity dropdown's value directly raises its change event, so this checks that
      // the notify path still works after a silent set.
      dropdown.GameObject.GetComponent<UnityEngine.UI.Dropdown>().value = 1;
      Assert.Equal(new List<int> { 1 }, changes);
    }

    /// <summary>
    /// Calls every pointer-click handler on the element's GameObject with an empty event, skipping
    /// raycasts, so only the handlers' own checks decide whether a click counts.
    /// </summary>
    private static void click(IUiElement element) {
      foreach (IPointerClickHandler handler in element.GameObject.GetComponents<IPointerClickHandler>()) {
        handler.OnPointerClick(new PointerEventData());
      }
    }

    /// <summary>
    /// Records show and hide order in a shared list and counts how often BuildUi runs.
    /// </summary>
    private class TestTab : Tab {
      public static readonly List<string> Events = new List<string>();
      private readonly string m_id;
      public int BuildCount;

      public TestTab(string id) : base(id) {
        m_id = id;
        Events.Clear();
        OnShowStart += () => Events.Add("show " + m_id);
        OnHide += () => Events.Add("hide " + m_id);
      }

      protected override void BuildUi() => BuildCount++;
    }
  }
}
