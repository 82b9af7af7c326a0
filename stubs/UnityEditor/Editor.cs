// Stand-in for Unity's editor windows and menus: menu items, the selection, wizards and the scene
// view. The host (EditorHost or a test) runs menu items, sets wizard fields and presses buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor {
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class MenuItem : Attribute {
    public MenuItem(string itemName) : this(itemName, false, 1000) { }

    public MenuItem(string itemName, bool isValidateFunction, int priority) {
      menuItem = itemName;
      validate = isValidateFunction;
    }

    public string menuItem { get; }
    public bool validate { get; }
  }

  public static class EditorApplication {
    /// <summary>
    /// Runs the static method marked with [MenuItem(menuItemPath)] in the loaded editor scripts.
    /// </summary>
    public static bool ExecuteMenuItem(string menuItemPath) {
      MethodInfo method = EditorReflection.EditorTypes()
        .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .FirstOrDefault(m => m.GetCustomAttributes<MenuItem>().Any(a => a.menuItem == menuItemPath && !a.validate));
      if (method == null) {
        Debug.LogError("ExecuteMenuItem failed because there is no menu named '" + menuItemPath + "'");
        return false;
      }
      EditorReflection.Call(null, method);
      return true;
    }
  }

  internal static class EditorReflection {
    /// <summary>
    /// The types of the loaded assemblies built against the editor.
    /// </summary>
    public static IEnumerable<Type> EditorTypes() => AppDomain.CurrentDomain.GetAssemblies()
      .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "UnityEditor"))
      .SelectMany(a => a.GetTypes());

    /// <summary>
    /// Calls a message method as the editor does: an exception is logged, not thrown.
    /// </summary>
    public static void Call(object target, MethodInfo method) {
      try {
        method?.Invoke(target, null);
      }
      catch (TargetInvocationException e) {
        Debug.LogException(e.InnerException);
      }
    }

    public static void Send(object target, string message) =>
      Call(target, target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
  }

  public static class Selection {
    public static UnityEngine.Object[] objects { get; set; } = Array.Empty<UnityEngine.Object>();

    public static GameObject[] gameObjects => objects.OfType<GameObject>().ToArray();
  }

  public class ScriptableWizard : ScriptableObject {
    /// <summary>
    /// Host side: the wizard last opened and not yet closed by its button.
    /// </summary>
    public static ScriptableWizard current { get; private set; }

    public string helpString { get; set; } = "";

    public bool isValid { get; set; } = true;

    public string createButtonName { get; private set; }

    public static ScriptableWizard DisplayWizard(string title, Type klass, string createButtonName) {
      var wizard = (ScriptableWizard)Activator.CreateInstance(klass, nonPublic: true);
      wizard.name = title;
      wizard.createButtonName = createButtonName;
      current = wizard;
      EditorReflection.Send(wizard, "OnWizardUpdate");
      return wizard;
    }

    /// <summary>
    /// Host side: edits an input field; the editor calls OnWizardUpdate after each edit.
    /// </summary>
    public void SetField(string fieldName, object value) {
      GetType().GetField(fieldName).SetValue(this, value);
      EditorReflection.Send(this, "OnWizardUpdate");
    }

    /// <summary>
    /// Host side: presses the create button, which is disabled while !isValid; it closes the wizard.
    /// </summary>
    public bool PressCreateButton() {
      if (!isValid) {
        return false;
      }
      current = null;
      EditorReflection.Send(this, "OnWizardCreate");
      return true;
    }
  }

  public sealed class SceneView : ScriptableObject {
    public SceneView() {
      camera = new GameObject("SceneCamera").AddComponent<Camera>();
      lastActiveSceneView = this;
      SetupCamera();
    }

    public static SceneView lastActiveSceneView { get; private set; }

    public Camera camera { get; }

    public Vector3 pivot { get; set; }

    public Quaternion rotation { get; set; } = Quaternion.identity;

    public float size { get; set; } = 10f;

    public bool orthographic {
      get => camera.orthographic;
      set => camera.orthographic = value;
    }

    /// <summary>
    /// Perspective: the distance at which a sphere of radius size fills the view's height.
    /// </summary>
    public float cameraDistance => orthographic ? size : size / MathF.Sin(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);

    public void LookAt(Vector3 point, Quaternion direction, float newSize, bool ortho, bool instant) {
      pivot = point;
      rotation = direction;
      size = newSize;
      orthographic = ortho;
      SetupCamera();
    }

    /// <summary>
    /// Puts the camera where the view looks from; rotation is not modelled, so it stands on -z.
    /// </summary>
    private void SetupCamera() {
      camera.orthographicSize = size;
      camera.transform.rotation = rotation;
      camera.transform.position = pivot - new Vector3(0, 0, cameraDistance);
    }
  }
}
