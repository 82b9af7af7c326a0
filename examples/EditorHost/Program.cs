// Plays the Unity editor on a project folder (Assets/ below it), one command a line on standard
// input; see ../../README.md and DESIGN.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program {
  /// <summary>
  /// Materials by name, created on first use by material() and reused afterwards, so 'object' and
  /// 'set' that name the same material refer to one Material instance.
  /// </summary>
  private static readonly Dictionary<string, Material> s_materials = new Dictionary<string, Material>();

  static void Main(string[] args) {
    // With the invariant culture, float.Parse in addObject reads '1.5' the same way whatever the
    // machine's locale is.
    CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    // args[0] must be given; asset paths in commands and the file listing in show are relative to
    // this folder.
    Directory.SetCurrentDirectory(args[0]);
    // The assembly holding LodHelpers is also the one whose referenced assemblies findType
    // searches for component types.
    Console.WriteLine("editor scripts: " + typeof(LodHelpers).Assembly.GetName().Name);
    new SceneView();
    for (string line; (line = Console.ReadLine()) != null;) {
      string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      // Blank lines and lines whose first word starts with '#' are skipped without echo; every
      // other line is echoed after '> ' first, so each command's output follows it.
      if (w.Length == 0 || w[0].StartsWith("#")) {
        continue;
      }
      Console.WriteLine("> " + line);
      // rest is the line after the first word, with inner spacing kept: '  import Assets/a b.fbx'
      // gives 'Assets/a b.fbx', which w alone would have split.
      string rest = line.Trim().Substring(w[0].Length).Trim();
      // An exception from any command, such as First finding no match or a number that does not
      // parse, is printed and the loop goes on with the next line.
      try {
        run(w, rest);
      }
      catch (Exception e) {
        Console.WriteLine("host: " + e.Message);
      }
    }
  }

  /// <summary>
  /// Commands that take a path or menu item use rest, which may hold spaces; the others read single
  /// words from w.
  /// </summary>
  private static void run(string[] w, string rest) {
    switch (w[0]) {
      case "import":
        AssetDatabase.ImportAsset(rest);
        AssetImporter importer = AssetImporter.GetAtPath(rest);
        // DeclaredOnly lists only the properties the importer's own class declares, so a
        // TextureImporter shows its settings but not the inherited assetPath.
        Console.WriteLine($"{importer.GetType().Name} {rest}: " + string.Join(", ", importer.GetType()
          .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
          .Select(p => $"{p.Name} {p.GetValue(importer) ?? "none"}")));
        break;
      case "object":
        addObject(w);
        break;
      case "select":
        // ToArray runs every lookup before Selection is assigned, so one unknown name throws and
        // leaves the selection as it was.
        Selection.objects = w.Skip(1).Select(find).ToArray();
        break;
      case "menu":
        EditorApplication.ExecuteMenuItem(rest);
        // A menu item may open a wizard; its fields are printed at once so the following 'set' and
        // 'create' lines can be checked against them.
        printWizard();
        break;
      case "set":
        setField(w[1], string.Join(" ", w.Skip(2)));
        break;
      case "create":
        ScriptableWizard wizard = ScriptableWizard.current;
        // With no open wizard, current is null and this throws; the loop prints the message.
        if (!wizard.PressCreateButton()) {
          Console.WriteLine($"'{wizard.createButtonName}' is disabled");
        }
        break;
      case "component":
        find(w[1]).AddComponent(findType(w[2]));
        break;
      case "frame":
        StandInHost.RunFrame();
        break;
      case "show":
        show();
        break;
      default:
        Console.WriteLine("host: unknown command " + w[0]);
        break;
    }
  }

  /// <summary>
  /// object NAME [parent P] [material M] [size X Y Z] [tris N] [at X Y Z]
  /// </summary>
  private static void addObject(string[] w) {
    // Options after the name are read left to right, each taking the next one or three words; they
    // may come in any order, a later 'at' overrides an earlier one, and unknown words are ignored.
    var go = new GameObject(w[1]);
    Vector3 size = Vector3.one;
    // 12 triangles, as for a cube, unless 'tris' gives another count.
    int tris = 12;
    bool hasMesh = false;
    for (int i = 2; i < w.Length; i++) {
      switch (w[i]) {
        case "parent":
          // Passing false keeps the local transform, so the object sits at the parent's origin
          // until 'at' sets a local position.
          go.transform.SetParent(find(w[++i]).transform, false);
          break;
        case "material":
          go.AddComponent<MeshRenderer>().sharedMaterial = material(w[++i]);
          hasMesh = true;
          break;
        case "size":
          size = new Vector3(float.Parse(w[++i]), float.Parse(w[++i]), float.Parse(w[++i]));
          hasMesh = true;
          break;
        case "tris":
          tris = int.Parse(w[++i]);
          hasMesh = true;
          break;
        case "at":
          go.transform.localPosition = new Vector3(float.Parse(w[++i]), float.Parse(w[++i]), float.Parse(w[++i]));
          break;
      }
    }
    if (hasMesh) {
      // Two vertices at opposite corners give RecalculateBounds a box of the given size centred on
      // the object: size 2 4 2 gives bounds from (-1,-2,-1) to (1,2,1). The triangle array holds
      // tris * 3 zero indices; show reports its length divided by three as the triangle count.
      var mesh = new Mesh { vertices = new[] { size * -0.5f, size * 0.5f }, triangles = new int[tris * 3] };
      mesh.RecalculateBounds();
      go.AddComponent<MeshFilter>().sharedMesh = mesh;
      // A mesh given without 'material' still gets a renderer, so show prints its bounds; a
      // renderer added by 'material' is kept.
      if (go.GetComponent<Renderer>() == null) {
        go.AddComponent<MeshRenderer>();
      }
    }
  }

  private static Material material(string name) {
    if (!s_materials.TryGetValue(name, out Material m)) {
      s_materials[name] = m = new Material(Shader.Find("Standard")) { name = name };
    }
    return m;
  }

  private static GameObject find(string name) =>
    Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;

  /// <summary>
  /// Only the assemblies that LodHelpers' assembly references are searched, by simple type name,
  /// and the type must derive from Component; no match throws.
  /// </summary>
  private static Type findType(string name) => typeof(LodHelpers).Assembly.GetReferencedAssemblies().Select(Assembly.Load)
    .SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

  /// <summary>
  /// Sets a field of the open wizard, else a field or property of a component of the first
  /// selected object.
  /// </summary>
  private static void setField(string name, string value) {
    // An open wizard takes precedence: while one is shown, 'set' never reaches the selected
    // object.
    ScriptableWizard wizard = ScriptableWizard.current;
    if (wizard != null) {
      // The wizard needs a public field of that name; otherwise GetField returns null and reading
      // FieldType throws.
      wizard.SetField(name, parse(wizard.GetType().GetField(name).FieldType, value));
      printWizard();
      return;
    }
    // Picks the first component of the first selected object that has any public member of that
    // name, so a name shared by two components goes to the earlier one.
    Component c = Selection.gameObjects[0].GetComponents<Component>().First(x => x.GetType().GetMember(name).Length > 0);
    FieldInfo f = c.GetType().GetField(name);
    PropertyInfo p = c.GetType().GetProperty(name);
    f?.SetValue(c, parse(f.FieldType, value));
    p?.SetValue(c, parse(p.PropertyType, value));
  }

  /// <summary>
  /// 'null' gives null for any type, a Material is taken by name from s_materials, enums use
  /// Enum.Parse with case-sensitive names, and other types go through Convert.ChangeType, e.g.
  /// '0.5' for a float.
  /// </summary>
  private static object parse(Type type, string value) =>
    value == "null" ? null
    : type == typeof(Material) ? material(value)
    : type == typeof(string) ? value
    : type.IsEnum ? Enum.Parse(type, value)
    : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

  private static void printWizard() {
    ScriptableWizard wizard = ScriptableWizard.current;
    if (wizard == null) {
      return;
    }
    // Public instance fields, inherited ones included; a null value prints as 'null'.
    string fields = string.Join(", ", wizard.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
      .Select(f => $"{f.Name} {f.GetValue(wizard) ?? "null"}"));
    Console.WriteLine($"wizard '{wizard.name}': {fields}; '{wizard.createButtonName}' {(wizard.isValid ? "enabled" : "disabled")}");
  }

  private static void show() {
    foreach (Transform t in Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null)) {
      showObject(t, "");
    }
    Console.WriteLine("selection: " + string.Join(" ", Selection.gameObjects.Select(x => x.name)));
    SceneView view = SceneView.lastActiveSceneView;
    Console.WriteLine($"scene view: pivot {view.pivot}, size {view.size}, {(view.orthographic ? "orthographic" : "perspective")}, " +
                      $"distance {view.cameraDistance}, camera at {view.camera.transform.position}, {view.camera.pixelWidth} x {view.camera.pixelHeight} px");
    // Files under Assets/ are left out, so this lists the other files in the project folder,
    // sorted by path, with the leading './' cut off.
    foreach (string file in Directory.GetFiles(".", "*", SearchOption.AllDirectories).Where(x => !x.StartsWith("./Assets/")).OrderBy(x => x)) {
      Console.WriteLine($"file {file.Substring(2)} ({new FileInfo(file).Length} bytes)");
    }
  }

  private static void showObject(Transform t, string indent) {
    var r = t.GetComponent<Renderer>();
    Mesh mesh = t.GetComponent<MeshFilter>()?.sharedMesh;
    // Objects without a renderer print only their name; vertex and triangle counts are 0 when
    // there is no mesh filter or no mesh.
    string extra = r != null ? $" material {r.sharedMaterial?.name ?? "none"}, {mesh?.vertexCount ?? 0} vertices, {(mesh?.triangles.Length ?? 0) / 3} tris, bounds {r.bounds}" : "";
    Console.WriteLine($"{indent}{t.name}{(t.gameObject.activeSelf ? "" : " (inactive)")}{extra}");
    // Children are printed two spaces deeper per level, inactive ones included and marked.
    foreach (Transform child in t) {
      showObject(child, indent + "  ");
    }
  }
}
