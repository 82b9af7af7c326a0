/*
 * Every placement call ends in place, which reparents the element when needed, sets anchors and a
 * pivot that follows them, and writes edge offsets; the PutTo methods differ only in the anchors
 * and offsets they derive from an Offset, while the point variants center a fixed size through
 * centerFromAnchor. AppendTo, SetHeight and SetVisibility also keep a containing StackContainer in
 * step, and the methods return the element so calls chain.
 */
using Brarario.Unity.UiFramework.Components;
using UnityEngine;

namespace Brarario.Unity.UiFramework {
  /// <summary>
  /// Placing elements in their parent (anchors and offsets) and showing or hiding them.
  /// </summary>
  public static class UiElementExtensions {
    /// <summary>
    /// Stretches over the whole parent; e.g. Offset.Top(40) yields offsetMin (0, 0) and offsetMax
    /// (0, -40), leaving a 40-high strip free at the top.
    /// </summary>
    public static T PutTo<T>(this T element, IUiElement parent, Offset offset = default) where T : IUiElement =>
      element.place(parent, new Vector2(0, 0), new Vector2(1, 1),
        new Vector2(offset.LeftOffset, offset.BottomOffset), new Vector2(-offset.RightOffset, -offset.TopOffset));

    /// <summary>
    /// Stretched vertically along the left edge; the right edge sits at LeftOffset + width, so a
    /// left inset shifts the column without narrowing it.
    /// </summary>
    public static T PutToLeftOf<T>(this T element, IUiElement parent, float width, Offset offset = default) where T : IUiElement =>
      element.place(parent, new Vector2(0, 0), new Vector2(0, 1),
        new Vector2(offset.LeftOffset, offset.BottomOffset), new Vector2(offset.LeftOffset + width, -offset.TopOffset));

    /// <summary>
    /// Mirror of PutToLeftOf: the left edge sits width to the left of the right inset.
    /// </summary>
    public static T PutToRightOf<T>(this T element, IUiElement parent, float width, Offset offset = default) where T : IUiElement =>
      element.place(parent, new Vector2(1, 0), new Vector2(1, 1),
        new Vector2(-offset.RightOffset - width, offset.BottomOffset), new Vector2(-offset.RightOffset, -offset.TopOffset));

    /// <summary>
    /// moveToFront draws the element over its siblings.
    /// </summary>
    public static T PutToTopOf<T>(this T element, IUiElement parent, float height, Offset offset = default, bool moveToFront = true) where T : IUiElement {
      // The strip runs down from TopOffset by height: height 40 with no offset spans -40 to 0
      // below the parent's top edge.
      element.place(parent, new Vector2(0, 1), new Vector2(1, 1),
        new Vector2(offset.LeftOffset, -offset.TopOffset - height), new Vector2(-offset.RightOffset, -offset.TopOffset));
      if (moveToFront) {
        // The last sibling is drawn last, so the element covers earlier siblings.
        element.RectTransform.SetAsLastSibling();
      }
      return element;
    }

    public static T PutToBottomOf<T>(this T element, IUiElement parent, float height, Offset offset = default) where T : IUiElement =>
      element.place(parent, new Vector2(0, 0), new Vector2(1, 0),
        new Vector2(offset.LeftOffset, offset.BottomOffset), new Vector2(-offset.RightOffset, offset.BottomOffset + height));

    public static T PutToLeftMiddleOf<T>(this T element, IUiElement parent, Vector2 size, Offset offset = default) where T : IUiElement =>
      element.putToPoint(parent, new Vector2(0, 0.5f), size, offset);

    public static T PutToRightMiddleOf<T>(this T element, IUiElement parent, Vector2 size, Offset offset = default) where T : IUiElement =>
      element.putToPoint(parent, new Vector2(1, 0.5f), size, offset);

    public static T PutToCenterMiddleOf<T>(this T element, IUiElement parent, Vector2 size, Offset offset = default) where T : IUiElement =>
      element.putToPoint(parent, new Vector2(0.5f, 0.5f), size, offset);

    public static T PutToRightTopOf<T>(this T element, IUiElement parent, Vector2 size, Offset offset = default) where T : IUiElement =>
      element.putToPoint(parent, new Vector2(1, 1), size, offset);

    public static T PutToRightBottomOf<T>(this T element, IUiElement parent, Vector2 size, Offset offset = default) where T : IUiElement =>
      element.putToPoint(parent, new Vector2(1, 0), size, offset);

    /// <summary>
    /// Adds the element to a stack container; Height is its size along the stacking direction (its
    /// current size when null).
    /// </summary>
    public static T AppendTo<T>(this T element, IUiElement container, float? Height, Offset offset = default, bool atStart = false) where T : IUiElement {
      ((StackContainer)container).Add(element, Height, null, offset, ContainerPosition.LeftOrTop, atStart);
      return element;
    }

    /// <summary>
    /// Adds the element to a stack container with a fixed size (x is the width), placed across the
    /// stacking direction by position.
    /// </summary>
    public static T AppendTo<T>(this T element, IUiElement container, Vector2? extraSize, ContainerPosition position = ContainerPosition.LeftOrTop) where T : IUiElement {
      ((StackContainer)container).Add(element, null, extraSize ?? element.RectTransform.rect.size, default, position, false);
      return element;
    }

    public static T SetHeight<T>(this T element, float height) where T : IUiElement {
      element.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
      // Keeps a containing stack container's record of this item's height in step; SetWidth does
      // not do the same.
      StackContainer.OfItem(element)?.UpdateItemHeight(element, height);
      return element;
    }

    public static T SetWidth<T>(this T element, float width) where T : IUiElement {
      element.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
      return element;
    }

    public static T SetSize<T>(this T element, Vector2 size) where T : IUiElement {
      element.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
      element.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
      return element;
    }

    public static T Show<T>(this T element) where T : IUiElement => element.SetVisibility(true);

    public static T Hide<T>(this T element) where T : IUiElement => element.SetVisibility(false);

    /// <summary>
    /// A hidden item of a stack container takes no space in it.
    /// </summary>
    public static T SetVisibility<T>(this T element, bool visible) where T : IUiElement {
      // Only a real change toggles the object and relayouts the containing stack, so repeated Show
      // or Hide calls trigger no relayout.
      if (element.GameObject.activeSelf != visible) {
        element.GameObject.SetActive(visible);
        StackContainer.OfItem(element)?.Relayout();
      }
      return element;
    }

    /// <summary>
    /// Reads activeSelf, so this stays true while an ancestor is hidden.
    /// </summary>
    public static bool IsVisible(this IUiElement element) => element.GameObject.activeSelf;

    public static float GetWidth(this IUiElement element) => element.RectTransform.rect.width;

    public static float GetHeight(this IUiElement element) => element.RectTransform.rect.height;

    public static T SendToBack<T>(this T element) where T : IUiElement {
      // The first sibling draws first, so the element ends up under its siblings.
      element.RectTransform.SetAsFirstSibling();
      return element;
    }

    private static T putToPoint<T>(this T element, IUiElement parent, Vector2 anchor, Vector2 size, Offset offset) where T : IUiElement {
      // Both anchors collapse to one point, and the rect becomes a box of the given size around a
      // center computed per axis.
      var center = new Vector2(
        centerFromAnchor(anchor.x, offset.LeftOffset, offset.RightOffset, size.x),
        centerFromAnchor(anchor.y, offset.BottomOffset, offset.TopOffset, size.y));
      return element.place(parent, anchor, anchor, center - size / 2, center + size / 2);
    }

    /// <summary>
    /// Anchor 0 measures from the low inset, anchor 1 from the high inset, and any other value
    /// (0.5) shifts by low minus high. For a 30 by 30 box at the right middle with Offset.Right(5),
    /// the x center is -5 - 15 = -20, giving -35 to -5; the y center is 0, giving -15 to 15.
    /// </summary>
    private static float centerFromAnchor(float anchor, float lowOffset, float highOffset, float size) =>
      anchor == 0 ? lowOffset + size / 2 : (anchor == 1 ? -highOffset - size / 2 : lowOffset - highOffset);

    /// <summary>
    /// The pivot follows the anchors so that a later size change keeps the anchored edge (the top
    /// edge for elements stretched vertically).
    /// </summary>
    internal static T place<T>(this T element, IUiElement parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 offsetMin, Vector2 offsetMax) where T : IUiElement {
      RectTransform rect = element.RectTransform;
      // OfItem is asked before SetParent, while the element still sits under its old container.
      if (rect.parent != parent.RectTransform) {
        StackContainer.OfItem(element)?.Remove(element);
        rect.SetParent(parent.RectTransform, false);
      }
      rect.anchorMin = anchorMin;
      rect.anchorMax = anchorMax;
      // On an axis where the anchors meet, the pivot sits at that anchor; on a stretched axis x
      // gets 0.5 and y gets 1. PutToTopOf thus gets pivot (0.5, 1), and a point anchored at (1,
      // 0.5) gets (1, 0.5).
      rect.pivot = new Vector2(anchorMin.x == anchorMax.x ? anchorMin.x : 0.5f, anchorMin.y == anchorMax.y ? anchorMin.y : 1f);
      // The offsets are written after the anchors and pivot, so the final edges match them
      // wherever the pivot change moved the rect.
      rect.offsetMin = offsetMin;
      rect.offsetMax = offsetMax;
      return element;
    }
  }
}
