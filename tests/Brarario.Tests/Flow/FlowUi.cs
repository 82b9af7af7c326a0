using System.IO;
using System.Linq;
using Brarario.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BrararioTests.Flow {
  /// <summary>
  /// Starts the game the way Unity does and plays the user: clicks, types and presses keys.
  /// </summary>
  internal static class FlowUi {
    public static MainMb Start(string dataDir = null) {
      StandInHost.Reset();
      Application.persistentDataPath = dataDir ?? Directory.CreateTempSubdirectory().FullName;
      return new GameObject("Main").AddComponent<MainMb>();
    }

    public static bool IsShown(string text) => Object.FindObjectsOfType<Text>().Any(x => x.text == text);

    /// <summary>Clicks the topmost (last drawn) active element named or labelled so.</summary>
    public static void Click(string text, int clickCount = 1) {
      GameObject target = Object.FindObjectsOfType<GameObject>().Where(x => x.transform.parent == null)
        .SelectMany(x => x.GetComponentsInChildren<Transform>()).Select(x => x.gameObject)
        .Last(x => x.GetComponent<IPointerClickHandler>() != null && (x.name == text || x.GetComponentInChildren<Text>()?.text == text));
      foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) {
        handler.OnPointerClick(new PointerEventData { clickCount = clickCount });
      }
    }

    public static void Type(string fieldName, string text) =>
      Object.FindObjectsOfType<InputField>().Last(x => x.name == fieldName).text = text;

    public static void Press(KeyCode key) => Hold(key, 1);

    /// <summary>Holds a key down for some frames, as a press that lasts longer than one frame.</summary>
    public static void Hold(KeyCode key, int frames) {
      Input.SetKey(key, true);
      Frames(frames);
      Input.SetKey(key, false);
      StandInHost.RunFrame();
    }

    public static void Frames(int count) {
      for (int i = 0; i < count; i++) {
        StandInHost.RunFrame();
      }
    }
  }
}
