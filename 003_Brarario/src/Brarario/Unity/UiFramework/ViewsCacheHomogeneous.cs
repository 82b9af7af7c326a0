using System;
using Brarario.Collections;

namespace Brarario.Unity.UiFramework {
  /// <summary>
  /// Reuses views of one kind: returned views are hidden and handed out again before new ones are
  /// made.
  /// </summary>
  public class ViewsCacheHomogeneous<T> where T : IUiElement {
    private readonly Func<T> m_factory;
    private readonly Lyst<T> m_inUse = new Lyst<T>();
    private readonly Lyst<T> m_free = new Lyst<T>();

    public ViewsCacheHomogeneous(Func<T> factory) {
      m_factory = factory;
    }

    public T GetView() {
      T view;
      if (m_free.IsNotEmpty) {
        view = m_free.Last;
        m_free.RemoveAt(m_free.Count - 1);
      }
      else {
        view = m_factory();
      }
      m_inUse.Add(view);
      view.GameObject.SetActive(true);
      return view;
    }

    public void ReturnAll() {
      foreach (T view in m_inUse) {
        view.GameObject.SetActive(false);
        m_free.Add(view);
      }
      m_inUse.Clear();
    }
  }
}
