/*
 * UiComponent gives each framework element its own game object with a rect transform, parented to
 * another element's transform when a parent is given; PointerHandlerMb routes Unity pointer events
 * on that object to action fields.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarario.Unity.UiFramework.Components {
  /// <summary>
  /// A framework element: a game object with a rect transform under its parent.
  /// </summary>
  public abstract class UiComponent : IUiElement {
    public GameObject GameObject { get; }

    public RectTransform RectTransform { get; }

    protected UiComponent(string name, IUiElement parent) {
      GameObject = new GameObject(name);
      RectTransform = GameObject.AddComponent<RectTransform>();
      // A null parent leaves the object at the scene root; passing false keeps the local layout
      // values rather than the world position.
      if (parent != null) {
        RectTransform.SetParent(parent.RectTransform, false);
      }
    }

    /// <summary>
    /// Reuses a handler already on the object, so every caller sets fields on the same one.
    /// </summary>
    internal PointerHandlerMb Pointer => GameObject.GetComponent<PointerHandlerMb>() ?? GameObject.AddComponent<PointerHandlerMb>();
  }

  /// <summary>
  /// Turns pointer events of its game object into actions.
  /// </summary>
  internal class PointerHandlerMb : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    public Action<PointerEventData> OnClick;
    public Action OnRightClick;
    public Action OnEnter;
    public Action OnExit;

    public void OnPointerClick(PointerEventData eventData) {
      // Right clicks go to OnRightClick; left and middle clicks go to OnClick with the event data.
      if (eventData.button == PointerEventData.InputButton.Right) {
        OnRightClick?.Invoke();
      }
      else {
        OnClick?.Invoke(eventData);
      }
    }

    public void OnPointerEnter(PointerEventData eventData) => OnEnter?.Invoke();

    public void OnPointerExit(PointerEventData eventData) => OnExit?.Invoke();
  }
}
