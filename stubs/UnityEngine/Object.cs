// Stand-in for Unity's UnityEngine.Object: named objects that can be destroyed, and the scene
// registry behind FindObjectsOfType. Only the members the project calls.
using System.Collections.Generic;

namespace UnityEngine {
  public class Object {
    private bool m_destroyed;

    public string name { get; set; } = "";

    public static implicit operator bool(Object obj) => !isNull(obj);

    public static bool operator ==(Object a, Object b) {
      bool aNull = isNull(a);
      bool bNull = isNull(b);
      return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public override bool Equals(object other) => other is Object obj && this == obj;

    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

    public override string ToString() => name;

    private static bool isNull(Object obj) => obj is null || obj.m_destroyed;

    public static void Destroy(Object obj) => DestroyImmediate(obj);

    public static void DestroyImmediate(Object obj) {
      if (isNull(obj)) {
        return;
      }
      obj.OnStandInDestroy();
      obj.m_destroyed = true;
    }

    private protected virtual void OnStandInDestroy() { }

    /// <summary>
    /// The components of type T on active game objects, in creation order.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

    public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
      var result = new List<T>();
      foreach (GameObject go in GameObject.s_all.ToArray()) {
        if (!includeInactive && !go.activeInHierarchy) {
          continue;
        }
        if (go is T t) {
          result.Add(t);
        }
        result.AddRange(go.GetComponents<T>());
      }
      return result.ToArray();
    }
  }
}
