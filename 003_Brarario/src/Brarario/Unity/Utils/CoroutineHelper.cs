using System;
using System.Collections;
using UnityEngine;

namespace Brarario.Unity.Utils {
  /// <summary>
  /// Runs work on the next frame, for engine changes (such as the screen size) that show only once
  /// the frame is over.
  /// </summary>
  public class CoroutineHelper : MonoBehaviour {
    public void RunNextFrame(Action action) => StartCoroutine(nextFrame(action));

    private static IEnumerator nextFrame(Action action) {
      yield return null;
      action();
    }
  }
}
