// Stand-in for Unity's UnityEvent: a list of listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public class UnityEvent {
    private readonly List<Action> m_listeners = new List<Action>();

    /// <summary>
    /// Listeners are System.Action here, unlike Unity, whose AddListener takes a UnityAction and
    /// which also offers RemoveListener.
    /// </summary>
    public void AddListener(Action call) => m_listeners.Add(call);

    public void RemoveAllListeners() => m_listeners.Clear();

    public void Invoke() {
      foreach (Action listener in m_listeners.ToArray()) {
        listener();
      }
    }
  }

  public class UnityEvent<T> {
    private readonly List<Action<T>> m_listeners = new List<Action<T>>();

    public void AddListener(Action<T> call) => m_listeners.Add(call);

    public void RemoveAllListeners() => m_listeners.Clear();

    public void Invoke(T value) {
      foreach (Action<T> listener in m_listeners.ToArray()) {
        listener(value);
      }
    }
  }
}
