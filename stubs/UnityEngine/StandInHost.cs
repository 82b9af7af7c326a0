// The host's side of the stand-in (not part of Unity): runs frames the way Unity's player loop
// does, Start before the first Update, then Update, LateUpdate and the coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public static class StandInHost {
    private static readonly List<(MonoBehaviour owner, IEnumerator routine)> s_coroutines = new List<(MonoBehaviour, IEnumerator)>();

    public static void RunFrame() {
      List<MonoBehaviour> active = MonoBehaviour.s_all.FindAll(x => x && x.isActiveAndEnabled);
      foreach (MonoBehaviour mb in active) {
        if (!mb.Started && mb) {
          mb.Started = true;
          mb.SendStandInMessage("Start");
        }
      }
      foreach (MonoBehaviour mb in active) {
        if (mb && mb.isActiveAndEnabled) {
          mb.SendStandInMessage("Update");
        }
      }
      foreach (MonoBehaviour mb in active) {
        if (mb && mb.isActiveAndEnabled) {
          mb.SendStandInMessage("LateUpdate");
        }
      }
      foreach ((MonoBehaviour owner, IEnumerator routine) in s_coroutines.ToArray()) {
        if (!owner || !routine.MoveNext()) {
          s_coroutines.Remove((owner, routine));
        }
      }
      Time.time += Time.deltaTime;
      Time.frameCount++;
      Input.EndFrame();
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
      if (routine.MoveNext()) {
        s_coroutines.Add((owner, routine));
      }
      return new Coroutine();
    }

    internal static void StopCoroutines(MonoBehaviour owner) => s_coroutines.RemoveAll(x => x.owner == owner);

    /// <summary>
    /// Destroys every game object, for a host or test that starts over.
    /// </summary>
    public static void Reset() {
      foreach (GameObject go in GameObject.s_all.ToArray()) {
        if (go && go.transform.parent == null) {
          Object.DestroyImmediate(go);
        }
      }
      s_coroutines.Clear();
      Input.ResetAll();
    }
  }
}
