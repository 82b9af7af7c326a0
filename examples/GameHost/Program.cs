// Plays the Unity player for the game: starts MainMb on a game object and runs the commands read
// from standard input, one a line (see DESIGN.md "The hosts").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarario.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program {
  static void Main(string[] args) {
    // Without an argument, the game reads and writes its data in the current directory.
    Application.persistentDataPath = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
    bool quit = false;
    // A command that makes the game quit ends the loop before the next line is read.
    Application.quitting += () => quit = true;
    new GameObject("Main").AddComponent<MainMb>();
    var heldKeys = new List<KeyCode>();
    string line;
    while (!quit && (line = Console.ReadLine()) != null) {
      // rest is everything after the first space, and nameAndValue splits it once more: 'type
      // NameField hello world' sets the input field NameField to 'hello world'.
      string[] words = line.Trim().Split(' ', 2);
      string rest = words.Length > 1 ? words[1] : "";
      string[] nameAndValue = rest.Split(' ', 2);
      switch (words[0]) {
        case "frame":
          // Keys set by "key" are held for the first frame, then released in one more frame, so
          // that a key pressed again is pressed anew.
          heldKeys.ForEach(x => Input.SetKey(x, true));
          // Example: 'frame 3' with one key held runs four frames: the key is down in the first,
          // released in the second, and two plain frames follow.
          for (int i = rest == "" ? 1 : int.Parse(rest); i > 0; i--) {
            StandInHost.RunFrame();
            if (heldKeys.Count > 0) {
              heldKeys.ForEach(x => Input.SetKey(x, false));
              heldKeys.Clear();
              StandInHost.RunFrame();
            }
          }
          break;
        case "key":
          // Key names ignore case, e.g. 'key escape'; an unknown name throws ArgumentException.
          heldKeys.Add(Enum.Parse<KeyCode>(rest, true));
          break;
        case "click":
        case "dclick":
          click(rest, words[0] == "click" ? 1 : 2);
          break;
        case "type":
          find<InputField>(nameAndValue[0]).text = nameAndValue.Length > 1 ? nameAndValue[1] : "";
          break;
        case "select":
          // A dropdown's value is the index of its chosen option.
          find<Dropdown>(nameAndValue[0]).value = int.Parse(nameAndValue[1]);
          break;
        case "slide":
          find<Slider>(nameAndValue[0]).value = float.Parse(nameAndValue[1], CultureInfo.InvariantCulture);
          break;
        case "show":
          // Only root objects with a RectTransform are printed, each with its active children.
          foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(x => x.transform is RectTransform && x.transform.parent == null)) {
            show(root, "");
          }
          break;
        case "":
          break;
        default:
          Console.WriteLine("Unknown command: " + words[0]);
          break;
      }
    }
  }

  /// <summary>Active objects in drawing order: a later one is drawn over an earlier one.</summary>
  private static IEnumerable<GameObject> activeObjects() => Object.FindObjectsOfType<GameObject>()
    .Where(x => x.transform.parent == null).SelectMany(x => x.GetComponentsInChildren<Transform>()).Select(x => x.gameObject);

  /// <summary>
  /// An input field matches on its current text; any object matches when it or a child holds a Text
  /// with exactly that string, so a button matches its caption.
  /// </summary>
  private static bool hasLabel(GameObject go, string text) =>
    (go.GetComponent<InputField>()?.text ?? "") == text || go.GetComponentsInChildren<Text>().Any(x => x.text == text);

  /// <summary>
  /// Among matches the last in drawing order wins, the one drawn on top; inactive objects are never
  /// found.
  /// </summary>
  private static T find<T>(string name) where T : Component =>
    activeObjects().Select(x => x.GetComponent<T>()).LastOrDefault(x => x != null && x.name == name) ?? throw new ArgumentException($"No active {typeof(T).Name} named '{name}'");

  private static void click(string text, int clickCount) {
    // As in find, the topmost match wins, whether it matches by its own name or by a label.
    GameObject target = activeObjects().LastOrDefault(x => x.GetComponent<IPointerClickHandler>() != null && (x.name == text || hasLabel(x, text)));
    if (target == null) {
      Console.WriteLine($"Nothing to click named '{text}'");
      return;
    }
    // Every click handler on the target gets the event; it carries only the click count, 2 for
    // 'dclick'.
    foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) {
      handler.OnPointerClick(new PointerEventData { clickCount = clickCount });
    }
  }

  private static void show(GameObject go, string indent) {
    string text = go.GetComponent<Text>()?.text ?? go.GetComponent<InputField>()?.text;
    bool disabled = go.GetComponent<Selectable>() is Selectable s && !s.interactable;
    bool on = go.GetComponent<Toggle>()?.isOn == true;
    Console.WriteLine($"{indent}{go.name}{(text != null ? $" \"{text.Replace("\n", "\\n")}\"" : "")}{(disabled ? " [disabled]" : "")}{(on ? " [on]" : "")}");
    foreach (Transform child in go.transform) {
      // Inactive children, and everything below them, are not printed.
      if (child.gameObject.activeSelf) {
        show(child.gameObject, indent + "  ");
      }
    }
  }
}
