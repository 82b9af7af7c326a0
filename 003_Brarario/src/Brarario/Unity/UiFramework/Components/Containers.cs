/*
 * Lays out child elements along one axis and places a scrolled content element in a viewport.
 * StackContainer keeps an ordered list of items, each with a length along the stack, an optional
 * fixed cross size, an offset and an alignment. Every change to that list or to a setting calls
 * Relayout, which walks the active items and places each one with anchors and offsets. A marker
 * MonoBehaviour lets OfItem find the container from a child. ScrollableContainer puts a Panel
 * viewport under a Unity ScrollRect and makes the last element added its scrolled content.
 */
using Brarario.Collections;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Brarario.Unity.UiFramework.Components {
  /// <summary>
  /// Lays its items one after another, top to bottom or left to right. Hidden items take no space.
  /// In SizeMode.Dynamic the container resizes itself to its items.
  /// </summary>
  public class StackContainer : UiComponent {
    public enum Direction {
      TopToBottom,
      LeftToRight,
    }

    public enum SizeMode {
      StaticDirectionAligned,
      Dynamic,
    }

    /// <summary>
    /// The length along the stack is Size. CrossSize is set only when the item has a fixed size
    /// across the stack; null means it fills across.
    /// </summary>
    private class Item {
      public IUiElement Element;
      public float Size;
      public float? CrossSize;
      public Offset Offset;
      public ContainerPosition Position;
    }

    private readonly Lyst<Item> m_items = new Lyst<Item>();
    private Direction m_direction;
    private SizeMode m_sizeMode;
    private Offset m_padding;
    private float m_spacing;
    /// <summary>
    /// The length along the stack from the last Relayout. It is kept even when the size mode leaves
    /// the rect alone, so GetDynamicHeight or GetDynamicWidth can report it.
    /// </summary>
    private float m_dynamicSize;

    public StackContainer(string name, IUiElement parent) : base(name, parent) {
      // The marker component lets OfItem reach this container from a child's parent transform.
      GameObject.AddComponent<StackContainerMb>().Owner = this;
    }

    /// <summary>
    /// Returns null when the element has no parent or the parent carries no marker.
    /// </summary>
    internal static StackContainer OfItem(IUiElement element) => element.RectTransform.parent?.GetComponent<StackContainerMb>()?.Owner;

    public StackContainer SetStackingDirection(Direction direction) {
      m_direction = direction;
      // Each setter relayouts at once, so the order of setter calls doesn't matter.
      Relayout();
      return this;
    }

    public StackContainer SetSizeMode(SizeMode sizeMode) {
      m_sizeMode = sizeMode;
      Relayout();
      return this;
    }

    public StackContainer SetInnerPadding(Offset padding) {
      m_padding = padding;
      Relayout();
      return this;
    }

    public StackContainer SetItemSpacing(float spacing) {
      m_spacing = spacing;
      Relayout();
      return this;
    }

    /// <summary>
    /// Only along the stacking axis is the computed length used; on the other axis it reads the
    /// current rect.
    /// </summary>
    public float GetDynamicHeight() => m_direction == Direction.TopToBottom ? m_dynamicSize : this.GetHeight();

    public float GetDynamicWidth() => m_direction == Direction.LeftToRight ? m_dynamicSize : this.GetWidth();

    public StackContainer Append(IUiElement item, float height) {
      Add(item, height, null, default, ContainerPosition.LeftOrTop, false);
      return this;
    }

    internal void Add(IUiElement element, float? size, Vector2? size2d, Offset offset, ContainerPosition position, bool atStart) {
      // Removing first means adding an element that is already present moves it instead of listing
      // it twice.
      Remove(element);
      element.RectTransform.SetParent(RectTransform, false);
      bool vertical = m_direction == Direction.TopToBottom;
      Rect rect = element.RectTransform.rect;
      var item = new Item {
        Element = element,
        Size = size ?? (size2d.HasValue ? (vertical ? size2d.Value.y : size2d.Value.x) : (vertical ? rect.height : rect.width)),
        CrossSize = size2d.HasValue ? (vertical ? size2d.Value.x : size2d.Value.y) : (float?)null,
        Offset = offset,
        Position = position,
      };
      if (atStart) {
        // Rebuilds the list with the new item first and the others in their old order.
        var rest = m_items.ToArray();
        m_items.Clear();
        m_items.Add(item);
        foreach (Item other in rest) {
          m_items.Add(other);
        }
      }
      else {
        m_items.Add(item);
      }
      Relayout();
    }

    internal void Remove(IUiElement element) {
      for (int i = 0; i < m_items.Count; i++) {
        if (m_items[i].Element == element) {
          m_items.RemoveAt(i);
          Relayout();
          return;
        }
      }
    }

    public void UpdateItemHeight(IUiElement item, float height) {
      foreach (Item i in m_items) {
        // Every entry for the element is updated, and it relayouts only when the height really
        // changes.
        if (i.Element == item && i.Size != height) {
          i.Size = height;
          Relayout();
        }
      }
    }

    /// <summary>
    /// Only toggles visibility and does not call Relayout itself. Relayout reads activeSelf, so the
    /// positions change on the next Relayout.
    /// </summary>
    public void SetItemVisibility(IUiElement item, bool visible) => item.SetVisibility(visible);

    public void ClearAll() {
      m_items.Clear();
      Relayout();
    }

    internal void Relayout() {
      bool vertical = m_direction == Direction.TopToBottom;
      // pos walks along the stack, starting after the leading padding.
      float pos = vertical ? m_padding.TopOffset : m_padding.LeftOffset;
      bool any = false;
      foreach (Item item in m_items) {
        // Inactive items are skipped and take neither space nor spacing.
        if (!item.Element.GameObject.activeSelf) {
          continue;
        }
        any = true;
        Offset o = item.Offset;
        pos += vertical ? o.TopOffset : o.LeftOffset;
        if (vertical) {
          placeAcross(item, pos, m_padding.LeftOffset + o.LeftOffset, m_padding.RightOffset + o.RightOffset);
        }
        else {
          placeAcross(item, pos, m_padding.TopOffset + o.TopOffset, m_padding.BottomOffset + o.BottomOffset);
        }
        pos += item.Size + (vertical ? o.BottomOffset : o.RightOffset) + m_spacing;
      }
      // Drops the spacing after the last visible item, then adds the trailing padding. For
      // example, a vertical stack with padding 5 at top and bottom, spacing 4 and items 20 and 30
      // goes pos 5 → 29 → 63, giving 63 − 4 + 5 = 64. With no visible item it is just the two
      // paddings.
      m_dynamicSize = (any ? pos - m_spacing : pos) + (vertical ? m_padding.BottomOffset : m_padding.RightOffset);
      if (m_sizeMode == SizeMode.Dynamic) {
        // Only Dynamic mode resizes, and only along the stacking axis.
        RectTransform.SetSizeWithCurrentAnchors(vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal, m_dynamicSize);
      }
    }

    /// <summary>
    /// Places an item at pos along the stack; across it the item fills the container between the
    /// insets, or has its fixed cross size at its position.
    /// </summary>
    private void placeAcross(Item item, float pos, float lowInset, float highInset) {
      bool vertical = m_direction == Direction.TopToBottom;
      // Turns the position into an anchor fraction of 0, 0.5 or 1.
      float anchor = item.Position == ContainerPosition.LeftOrTop ? 0f : (item.Position == ContainerPosition.MiddleOrCenter ? 0.5f : 1f);
      float crossMin;
      float crossMax;
      float anchorMin = 0;
      float anchorMax = 1;
      if (item.CrossSize.HasValue) {
        float size = item.CrossSize.Value;
        // A horizontal stack flips the fraction because Unity's y runs upward, so LeftOrTop
        // anchors at y = 1, the top.
        anchorMin = anchorMax = vertical ? anchor : 1 - anchor;
        // Offsets are relative to the anchor point. The start side moves in by its inset, the end
        // side moves back by the inset plus the size, and the center moves back by half the size.
        crossMin = anchor == 0 ? lowInset : (anchor == 1 ? -highInset - size : -size / 2);
        if (!vertical) {
          crossMin = anchor == 0 ? -lowInset - size : (anchor == 1 ? highInset : -size / 2);
        }
        crossMax = crossMin + size;
      }
      else {
        // The item fills across with anchors 0 to 1. In a horizontal stack the low inset is the
        // top, which is the max side in Unity's upward y, so the insets swap.
        crossMin = vertical ? lowInset : highInset;
        crossMax = vertical ? -highInset : -lowInset;
      }
      if (vertical) {
        // Anchored to the top, the item spans from −pos down to −pos − Size.
        item.Element.place(this, new Vector2(anchorMin, 1), new Vector2(anchorMax, 1),
          new Vector2(crossMin, -pos - item.Size), new Vector2(crossMax, -pos));
      }
      else {
        item.Element.place(this, new Vector2(0, anchorMin), new Vector2(0, anchorMax),
          new Vector2(pos, crossMin), new Vector2(pos + item.Size, crossMax));
      }
    }
  }

  internal class StackContainerMb : MonoBehaviour {
    public StackContainer Owner;
  }

  public class ScrollableContainer : UiComponent {
    private readonly ScrollRect m_scrollRect;
    private readonly Panel m_viewport;

    public ScrollableContainer(string name, IUiElement parent) : base(name, parent) {
      m_viewport = new Panel("Viewport", this).PutTo(this);
      m_scrollRect = GameObject.AddComponent<ScrollRect>();
      m_scrollRect.viewport = m_viewport.RectTransform;
    }

    public ScrollableContainer DisableScrollByMouseWheel() {
      m_scrollRect.scrollSensitivity = 0;
      return this;
    }

    public ScrollableContainer SetDecelerationRate(float rate) {
      m_scrollRect.decelerationRate = rate;
      return this;
    }

    public ScrollableContainer AddVerticalScrollbar() {
      m_scrollRect.vertical = true;
      // Adds an 8-wide bar at the right and shrinks the viewport by 10 from the right, so the
      // content stays beside the bar.
      new Panel("Scrollbar", this).PutToRightOf(this, 8);
      m_viewport.PutTo(this, Offset.Right(10));
      return this;
    }

    /// <summary>
    /// The item is the scrolled content, aligned in the viewport; shouldGrow stretches it across
    /// the viewport's width.
    /// </summary>
    public void AddItem(IUiElement item, VerticalPosition vertical, HorizontalPosition horizontal, bool shouldGrow = false) {
      Vector2 size = item.RectTransform.rect.size;
      var anchor = new Vector2(horizontal == HorizontalPosition.Left ? 0 : (horizontal == HorizontalPosition.Center ? 0.5f : 1),
        vertical == VerticalPosition.Bottom ? 0 : (vertical == VerticalPosition.Middle ? 0.5f : 1));
      // Offsets of −anchor·size and (1 − anchor)·size keep the item's current size around its
      // anchor point. For example, a centered 100 by 40 item gets (−50, −20) to (50, 20).
      item.place(m_viewport, anchor, anchor, -Vector2.Scale(anchor, size), Vector2.Scale(Vector2.one - anchor, size));
      if (shouldGrow) {
        item.SetWidth(m_viewport.GetWidth());
      }
      // A ScrollRect has a single content, so each AddItem call replaces the scrolled element.
      m_scrollRect.content = item.RectTransform;
    }

    /// <summary>
    /// The item fills the viewport's width at the top. Its height is the viewport's, unless
    /// entering0Elements: then it keeps its own height, which may be zero until it has elements.
    /// </summary>
    public void AddItemTop(IUiElement item, bool entering0Elements = false) {
      item.PutToTopOf(m_viewport, entering0Elements ? item.GetHeight() : m_viewport.GetHeight());
      m_scrollRect.content = item.RectTransform;
    }

    public void AddItemTopCenter(IUiElement item) {
      item.place(m_viewport, new Vector2(0.5f, 1), new Vector2(0.5f, 1), new Vector2(-item.GetWidth() / 2, -item.GetHeight()), new Vector2(item.GetWidth() / 2, 0));
      m_scrollRect.content = item.RectTransform;
    }

    /// <summary>
    /// Brings the scroll position back into range after the content changed.
    /// </summary>
    public void FixScroll() {
      // Only the vertical position is clamped into 0 to 1; the horizontal position is left as it
      // is.
      m_scrollRect.verticalNormalizedPosition = Mathf.Clamp(m_scrollRect.verticalNormalizedPosition, 0, 1);
    }
  }
}
