/*
 * The game object and rect transform that the placement extensions work on.
 */
using UnityEngine;

namespace Brarario.Unity.UiFramework {
  public interface IUiElement {
    GameObject GameObject { get; }

    RectTransform RectTransform { get; }
  }
}
