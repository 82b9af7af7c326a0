// Stand-in for Unity's Transform and RectTransform: the hierarchy, positions and the rectangle
// layout of UI elements (anchors, offsets, size), computed the way Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    private Transform m_parent;
    internal List<Transform> Children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    public Quaternion localRotation { get; set; } = Quaternion.identity;

    public Transform parent {
      get => m_parent;
      set => SetParent(value, true);
    }

    public int childCount => Children.Count;

    public Transform GetChild(int index) => Children[index];

    public void SetSiblingIndex(int index) {
      if (m_parent == null) {
        return;
      }
      m_parent.Children.Remove(this);
      m_parent.Children.Insert(System.Math.Min(index, m_parent.Children.Count), this);
    }

    public void SetAsFirstSibling() => SetSiblingIndex(0);

    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    public void SetParent(Transform newParent) => SetParent(newParent, true);

    public void SetParent(Transform newParent, bool worldPositionStays) {
      if (m_parent == newParent) {
        return;
      }
      bool wasActive = gameObject.activeInHierarchy;
      Vector3 world = position;
      m_parent?.Children.Remove(this);
      m_parent = newParent;
      newParent?.Children.Add(this);
      if (worldPositionStays) {
        position = world;
      }
      if (wasActive != gameObject.activeInHierarchy) {
        NotifyActiveChanged(!wasActive);
      }
    }

    public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

    public Vector3 position {
      get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
      set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
    }

    public Quaternion rotation {
      get => localRotation;
      set => localRotation = value;
    }

    /// <summary>
    /// Rotation is not modelled: points are scaled and moved only.
    /// </summary>
    public Vector3 TransformPoint(Vector3 local) => position + Vector3.Scale(lossyScale, local);

    public Vector3 InverseTransformPoint(Vector3 world) {
      Vector3 s = lossyScale;
      Vector3 d = world - position;
      return new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
    }

    public Transform Find(string childName) {
      // Only a direct child's name matches here. Unity's Find also takes a slash-separated path.
      foreach (Transform child in Children) {
        if (child.name == childName) {
          return child;
        }
      }
      return null;
    }

    public IEnumerator GetEnumerator() => new List<Transform>(Children).GetEnumerator();

    internal void TakeOverFrom(Transform old) {
      m_parent = old.m_parent;
      Children = old.Children;
      localPosition = old.localPosition;
      localScale = old.localScale;
      localRotation = old.localRotation;
      if (m_parent != null) {
        m_parent.Children[m_parent.Children.IndexOf(old)] = this;
      }
      foreach (Transform child in Children) {
        child.m_parent = this;
      }
    }

    /// <summary>
    /// Sends OnEnable or OnDisable to the behaviours below this transform whose active state changed.
    /// </summary>
    internal void NotifyActiveChanged(bool becameActive) {
      if (!gameObject.activeSelf) {
        return;
      }
      foreach (Component c in gameObject.Components) {
        if (c is MonoBehaviour mb && mb.enabled) {
          mb.SendStandInMessage(becameActive ? "OnEnable" : "OnDisable");
        }
      }
      foreach (Transform child in new List<Transform>(Children)) {
        child.NotifyActiveChanged(becameActive);
      }
    }
  }

  public sealed class RectTransform : Transform {
    public enum Axis {
      Horizontal,
      Vertical,
    }

    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchoredPosition { get; set; }
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

    public Vector2 offsetMin {
      get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
      set {
        Vector2 max = offsetMax;
        sizeDelta = max - value;
        anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
      }
    }

    public Vector2 offsetMax {
      get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
      set {
        Vector2 min = offsetMin;
        sizeDelta = value - min;
        anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
      }
    }

    /// <summary>
    /// The rectangle in local space, sized from the parent's rectangle (the screen at the root).
    /// </summary>
    public Rect rect {
      get {
        Vector2 size = parentSize();
        float w = size.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
        float h = size.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
        return new Rect(-pivot.x * w, -pivot.y * h, w, h);
      }
    }

    public void SetSizeWithCurrentAnchors(Axis axis, float size) {
      Vector2 parent = parentSize();
      Vector2 delta = sizeDelta;
      if (axis == Axis.Horizontal) {
        delta.x = size - parent.x * (anchorMax.x - anchorMin.x);
      }
      else {
        delta.y = size - parent.y * (anchorMax.y - anchorMin.y);
      }
      sizeDelta = delta;
    }

    private Vector2 parentSize() => parent is RectTransform p
      ? new Vector2(p.rect.width, p.rect.height)
      : new Vector2(Screen.width, Screen.height);

    /// <summary>
    /// The rectangle in screen coordinates (origin bottom left), from the anchors of every parent.
    /// </summary>
    internal Rect ScreenRect {
      get {
        Rect parentRect = parent is RectTransform p ? p.ScreenRect : new Rect(0, 0, Screen.width, Screen.height);
        float xMin = parentRect.x + parentRect.width * anchorMin.x + offsetMin.x;
        float yMin = parentRect.y + parentRect.height * anchorMin.y + offsetMin.y;
        float xMax = parentRect.x + parentRect.width * anchorMax.x + offsetMax.x;
        float yMax = parentRect.y + parentRect.height * anchorMax.y + offsetMax.y;
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
      }
    }
  }

  public static class RectTransformUtility {
    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.ScreenRect.Contains(screenPoint);
  }
}
