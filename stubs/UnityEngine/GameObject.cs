// Stand-in for Unity's scene objects: GameObject, Component, Behaviour and MonoBehaviour. It keeps
// the hierarchy and components, and calls the MonoBehaviour messages the way a host does
// (AddComponent runs Awake and OnEnable, StandInHost.RunFrame runs Start, Update and LateUpdate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal static readonly List<GameObject> s_all = new List<GameObject>();

    private readonly List<Component> m_components = new List<Component>();
    private bool m_activeSelf = true;

    public GameObject() : this("New Game Object") { }

    public GameObject(string name, params Type[] components) {
      this.name = name;
      m_components.Add(new Transform { gameObjectInternal = this });
      s_all.Add(this);
      foreach (Type type in components) {
        AddComponent(type);
      }
    }

    public Transform transform => (Transform)m_components[0];

    public GameObject gameObject => this;

    public bool activeSelf => m_activeSelf;

    public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (m_activeSelf == value) {
        return;
      }
      bool wasActive = activeInHierarchy;
      m_activeSelf = value;
      if (wasActive != activeInHierarchy) {
        transform.NotifyActiveChanged(!wasActive);
      }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type) {
      if (type == typeof(RectTransform)) {
        return transform as RectTransform ?? replaceTransform();
      }
      var component = (Component)Activator.CreateInstance(type, nonPublic: true);
      component.gameObjectInternal = this;
      m_components.Add(component);
      if (component is MonoBehaviour mb) {
        // Awake runs here as soon as the component is added, even on an inactive object, unlike
        // Unity, which holds Awake back until the object first becomes active in the hierarchy.
        mb.SendStandInMessage("Awake");
        if (activeInHierarchy && mb.enabled) {
          mb.SendStandInMessage("OnEnable");
        }
      }
      return component;
    }

    private RectTransform replaceTransform() {
      Transform old = transform;
      var rect = new RectTransform { gameObjectInternal = this };
      rect.TakeOverFrom(old);
      m_components[0] = rect;
      return rect;
    }

    public T GetComponent<T>() {
      foreach (Component c in m_components) {
        if (c is T t) {
          return t;
        }
      }
      return default;
    }

    public Component GetComponent(Type type) {
      foreach (Component c in m_components) {
        if (type.IsInstanceOfType(c)) {
          return c;
        }
      }
      return null;
    }

    public T[] GetComponents<T>() {
      var result = new List<T>();
      foreach (Component c in m_components) {
        if (c is T t) {
          result.Add(t);
        }
      }
      return result.ToArray();
    }

    public T GetComponentInChildren<T>(bool includeInactive = false) {
      T[] all = GetComponentsInChildren<T>(includeInactive);
      return all.Length > 0 ? all[0] : default;
    }

    /// <summary>
    /// Depth first, this object first.
    /// </summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
      var result = new List<T>();
      collect(this, includeInactive, result);
      return result.ToArray();
    }

    private static void collect<T>(GameObject go, bool includeInactive, List<T> result) {
      if (!includeInactive && !go.activeInHierarchy) {
        return;
      }
      result.AddRange(go.GetComponents<T>());
      foreach (Transform child in go.transform) {
        collect(child.gameObject, includeInactive, result);
      }
    }

    internal IEnumerable<Component> Components => m_components;

    /// <summary>
    /// The teardown happens at once, children first, then each component of this object with its
    /// OnDisable and OnDestroy messages.
    /// </summary>
    private protected override void OnStandInDestroy() {
      foreach (Transform child in new List<Transform>(transform.Children)) {
        DestroyImmediate(child.gameObject);
      }
      foreach (Component c in m_components.ToArray()) {
        if (c is MonoBehaviour mb) {
          if (activeInHierarchy && mb.enabled) {
            mb.SendStandInMessage("OnDisable");
          }
          // OnDestroy is sent here to every behaviour being destroyed, unlike Unity, which sends
          // it only to objects that have been active.
          mb.SendStandInMessage("OnDestroy");
        }
        DestroyImmediate(c);
      }
      transform.SetParent(null, false);
      s_all.Remove(this);
    }
  }

  public class Component : Object {
    internal GameObject gameObjectInternal;

    public GameObject gameObject => gameObjectInternal;

    public Transform transform => gameObjectInternal.transform;

    public new string name {
      get => gameObjectInternal.name;
      set => gameObjectInternal.name = value;
    }

    public T GetComponent<T>() => gameObjectInternal.GetComponent<T>();

    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectInternal.GetComponentInChildren<T>(includeInactive);

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectInternal.GetComponentsInChildren<T>(includeInactive);
  }

  public class Behaviour : Component {
    private bool m_enabled = true;

    public bool enabled {
      get => m_enabled;
      set {
        if (m_enabled == value) {
          return;
        }
        m_enabled = value;
        if (this is MonoBehaviour mb && gameObject.activeInHierarchy) {
          mb.SendStandInMessage(value ? "OnEnable" : "OnDisable");
        }
      }
    }

    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
    internal static readonly List<MonoBehaviour> s_all = new List<MonoBehaviour>();
    internal bool Started;

    public MonoBehaviour() {
      s_all.Add(this);
    }

    /// <summary>
    /// Calls a message method (Awake, Update, ...) that this behaviour declares, public or not.
    /// </summary>
    internal void SendStandInMessage(string message) {
      Type type = GetType();
      MethodInfo method;
      lock (s_messages) {
        if (!s_messages.TryGetValue((type, message), out method)) {
          for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
            method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
          }
          s_messages[(type, message)] = method;
        }
      }
      try {
        method?.Invoke(this, null);
      }
      catch (TargetInvocationException e) {
        Debug.LogException(e.InnerException ?? e);
      }
    }

    public Coroutine StartCoroutine(IEnumerator routine) => StandInHost.StartCoroutine(this, routine);

    private protected override void OnStandInDestroy() {
      s_all.Remove(this);
      StandInHost.StopCoroutines(this);
    }
  }

  public sealed class Coroutine {
    internal Coroutine() { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExecuteInEditMode : Attribute { }
}
