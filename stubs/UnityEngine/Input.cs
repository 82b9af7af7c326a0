// Stand-in for Unity's Input: answers what the host set. The Set* members are the host's side and
// do not exist in Unity.
using System.Collections.Generic;

namespace UnityEngine {
  public static class Input {
    private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> s_heldLastFrame = new HashSet<KeyCode>();
    private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

    public static Vector3 mousePosition { get; private set; }

    public static bool GetKey(KeyCode key) => s_held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => s_held.Contains(key) && !s_heldLastFrame.Contains(key);

    public static bool GetKeyUp(KeyCode key) => !s_held.Contains(key) && s_heldLastFrame.Contains(key);

    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

    /// <summary>
    /// Any axis name is accepted; an axis the host did not set is 0.
    /// </summary>
    public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float value) ? value : 0f;

    public static void SetKey(KeyCode key, bool isHeld) {
      if (isHeld) {
        s_held.Add(key);
      }
      else {
        s_held.Remove(key);
      }
    }

    public static void SetAxis(string axisName, float value) => s_axes[axisName] = value;

    public static void SetMousePosition(Vector3 position) => mousePosition = position;

    /// <summary>
    /// Called by the host at the end of each frame.
    /// </summary>
    internal static void EndFrame() {
      s_heldLastFrame.Clear();
      s_heldLastFrame.UnionWith(s_held);
    }

    public static void ResetAll() {
      s_held.Clear();
      s_heldLastFrame.Clear();
      s_axes.Clear();
    }
  }
}
