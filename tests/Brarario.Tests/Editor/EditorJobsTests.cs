using System;
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BrararioTests.Editor {
  /// <summary>
  /// A fresh scene, scene view and project folder (the current directory, as in Unity).
  /// </summary>
  public abstract class EditorTestBase : IDisposable {
    /// <summary>
    /// Read before the constructor changes directory, so Dispose can return to it.
    /// </summary>
    private readonly string m_oldDir = Directory.GetCurrentDirectory();
    protected readonly List<string> Logs = new List<string>();
    protected readonly SceneView View;

    protected EditorTestBase() {
      // Unity loads the editor scripts at start; their postprocessors and menu items are found in it.
      System.Reflection.Assembly.Load("Brarario.Editor");
      StandInHost.Reset();
      string dir = Path.Combine(Path.GetTempPath(), "editor-test-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      Directory.SetCurrentDirectory(dir);
      Selection.objects = Array.Empty<Object>();
      View = new SceneView();
      // Dispose removes this handler; without that, a finished test's Logs would keep filling from
      // later tests.
      Application.logMessageReceived += onLog;
    }

    private void onLog(string message, string stackTrace, LogType type) => Logs.Add(message);

    public void Dispose() {
      Application.logMessageReceived -= onLog;
      Directory.SetCurrentDirectory(m_oldDir);
    }

    /// <summary>
    /// The two vertices at -size/2 and +size/2 give bounds centred on the object with extent size;
    /// tris * 3 zeroed indices set the triangle count to tris.
    /// </summary>
    protected static GameObject Obj(string name, Material material, GameObject parent = null, Vector3 size = default, int tris = 0) {
      var go = new GameObject(name);
      go.transform.SetParent(parent?.transform, false);
      var mesh = new Mesh { vertices = new[] { size * -0.5f, size * 0.5f }, triangles = new int[tris * 3] };
      mesh.RecalculateBounds();
      go.AddComponent<MeshFilter>().sharedMesh = mesh;
      go.AddComponent<MeshRenderer>().sharedMaterial = material;
      return go;
    }

    protected static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    protected static void Write(string path, string text = "") {
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, text);
    }
  }

  public class EditorJobsTests : EditorTestBase {
    private static TextureImporter importTexture(string path) {
      AssetDatabase.ImportAsset(path);
      return (TextureImporter)AssetImporter.GetAtPath(path);
    }

    [Fact]
    public void Import_turns_off_materials_of_fbx_and_obj_models_in_any_case() {
      AssetDatabase.ImportAsset("Assets/Models/Tree.FBX");
      AssetDatabase.ImportAsset("Assets/Models/Rock.blend");
      Assert.Equal(ModelImporterMaterialImportMode.None, ((ModelImporter)AssetImporter.GetAtPath("Assets/Models/Tree.FBX")).materialImportMode);
      Assert.NotEqual(ModelImporterMaterialImportMode.None, ((ModelImporter)AssetImporter.GetAtPath("Assets/Models/Rock.blend")).materialImportMode);
    }

    [Theory]
    [InlineData("Assets/Generated/Animations/UnitXy_vert.exr", TextureImporterFormat.RGHalf)]
    [InlineData("Assets/Generated/Animations/UnitZ_vert.exr", TextureImporterFormat.RHalf)]
    [InlineData("Assets/Generated/Animations/Unit_vert.exr", TextureImporterFormat.RGBAHalf)]
    [InlineData("Assets/Generated/Animations/Unit_norm.png", TextureImporterFormat.RGB24)]
    [InlineData("Assets/Generated/Animations/Unit_normals.png", null)]
    public void Import_gives_animation_textures_data_settings(string path, TextureImporterFormat? format) {
      TextureImporter importer = importTexture(path);
      Assert.Equal(format, importer.platformSettings?.format);
      Assert.Equal(TextureWrapMode.Clamp, importer.wrapMode);
      Assert.False(importer.sRGBTexture);
      Assert.Equal(TextureImporterType.Default, importer.textureType);
      Assert.Equal(format == null, Logs.Exists(x => x.Contains("unexpectedly picked up")));
    }

    [Fact]
    public void Import_marks_other_textures_by_name() {
      Assert.Equal(TextureImporterType.NormalMap, importTexture("Assets/Textures/Wall_Normals.png").textureType);
      Assert.False(importTexture("Assets/Textures/Wall_SmoothMetal.png").sRGBTexture);
      Assert.True(importTexture("Assets/Textures/Wall_albedo.png").sRGBTexture);
      // With the upper-case .PNG extension this file is treated as an ordinary normal map and
      // keeps Repeat wrap, unlike the .png case above, which gets Clamp.
      TextureImporter upperCase = importTexture("Assets/Generated/Animations/Unit_normals.PNG");
      Assert.Equal(TextureImporterType.NormalMap, upperCase.textureType);
      Assert.Equal(TextureWrapMode.Repeat, upperCase.wrapMode);
    }

    [Fact]
    public void Assign_material_sets_it_on_selection_and_children_and_is_remembered() {
      Material brick = Mat("Brick"), wood = Mat("Wood"), stone = Mat("Stone");
      GameObject house = Obj("House", brick);
      GameObject roof = Obj("Roof", brick, house);
      Selection.objects = new Object[] { house };

      EditorApplication.ExecuteMenuItem("BraraRio/Assign material recursively");
      ScriptableWizard wizard = ScriptableWizard.current;
      wizard.SetField("Material", null);
      // A null material leaves the wizard unable to apply, so pressing create returns false.
      Assert.False(wizard.PressCreateButton());
      wizard.SetField("Material", wood);
      Assert.True(wizard.PressCreateButton());
      Assert.Same(wood, house.GetComponent<Renderer>().sharedMaterial);
      Assert.Same(wood, roof.GetComponent<Renderer>().sharedMaterial);

      // Reopening the wizard brings back the last material and is valid at once; with
      // RunRecursively off only the selected House changes.
      EditorApplication.ExecuteMenuItem("BraraRio/Assign material recursively");
      wizard = ScriptableWizard.current;
      Assert.Same(wood, ((AssignMaterialWizard)wizard).Material);
      Assert.True(wizard.isValid);
      wizard.SetField("RunRecursively", false);
      wizard.SetField("Material", stone);
      wizard.PressCreateButton();
      Assert.Same(stone, house.GetComponent<Renderer>().sharedMaterial);
      Assert.Same(wood, roof.GetComponent<Renderer>().sharedMaterial);
    }

    [Fact]
    public void Replace_material_changes_only_renderers_with_the_replaced_one() {
      Material brick = Mat("Brick"), tiles = Mat("Tiles"), glass = Mat("Glass");
      GameObject house = Obj("House", brick);
      GameObject roof = Obj("Roof", tiles, house);
      GameObject wall = Obj("Wall", brick, roof);
      Selection.objects = new Object[] { house };

      EditorApplication.ExecuteMenuItem("BraraRio/Replace material recursively");
      ScriptableWizard wizard = ScriptableWizard.current;
      wizard.SetField("ReplacedMaterial", brick);
      wizard.SetField("NewMaterial", null);
      Assert.False(wizard.isValid);
      wizard.SetField("NewMaterial", glass);
      Assert.True(wizard.PressCreateButton());
      // Only renderers using brick change: Roof keeps tiles, but Wall below it still gets glass,
      // so the search passes through non-matching objects.
      Assert.Same(glass, house.GetComponent<Renderer>().sharedMaterial);
      Assert.Same(tiles, roof.GetComponent<Renderer>().sharedMaterial);
      Assert.Same(glass, wall.GetComponent<Renderer>().sharedMaterial);
    }

    [Fact]
    public void Set_camera_for_lod_looks_at_selection_at_the_ppm_distance() {
      GameObject a = Obj("A", null, size: new Vector3(2, 2, 2));
      GameObject b = Obj("B", null, size: new Vector3(2, 2, 2));
      b.transform.localPosition = new Vector3(10, 0, 0);
      Selection.objects = new Object[] { a, b };

      EditorApplication.ExecuteMenuItem("BraraRio/Set camera for LOD 2, 16 PPM (old LOD 0.25)");
      // A at the origin and B at x = 10, both 2 units wide, give combined bounds centred at (5, 0,
      // 0).
      Assert.Equal(new Vector3(5, 0, 0), View.pivot);
      // 768 / (2 * 16 * tan 30°) is about 41.57, 16 being the pixels per metre named in the menu
      // item.
      Assert.Equal(768 / (2 * 16 * MathF.Tan(MathF.PI / 6)), View.cameraDistance, 3);
      Assert.Contains(Logs, x => x.StartsWith("Optimal distance for 16 px/m"));

      Selection.objects = Array.Empty<Object>();
      View.pivot = new Vector3(1, 2, 3);
      View.camera.orthographic = true;
      EditorApplication.ExecuteMenuItem("BraraRio/Set camera for LOD 0, 64 PPM");
      Assert.Equal(new Vector3(1, 2, 3), View.pivot);
      // With nothing selected the pivot stays where it was, and an orthographic camera gets its
      // size set instead.
      Assert.Equal(6f, View.size);
    }

    [Fact]
    public void Render_lods_writes_a_png_per_object_and_lod() {
      EditorApplication.ExecuteMenuItem("BraraRio/Render LODs");
      ScriptableWizard.current.PressCreateButton();
      Assert.Contains("No objects selected.", Logs);

      Selection.objects = new Object[] { Obj("Tower", null, size: new Vector3(1, 3, 1), tris: 50), Obj("Wall", null, tris: 2) };
      EditorApplication.ExecuteMenuItem("BraraRio/Render LODs");
      ScriptableWizard.current.PressCreateButton();
      string[] files = Directory.GetFiles("LODs");
      // Two objects give 12 files, six each, named LOD<n>_<name>_<tris>_tris.png.
      Assert.Equal(12, files.Length);
      byte[] png = File.ReadAllBytes(Path.Combine("LODs", "LOD3_Tower_50_tris.png"));
      // Byte 19 is the lowest byte of the PNG header's width, so the LOD3 image is expected to be
      // 48 pixels wide.
      Assert.Equal(48, png[19]);
    }

    [Fact]
    public void Build_asset_bundles_writes_bundles_lists_and_manifests() {
      Write("Assets/Materials/Wood.mat");
      Write("Assets/Prefabs/Door.prefab", "uses Assets/Materials/Wood.mat");
      Write("Assets/Supporter/Skins/dlc_only.txt", "Gold");
      // The text in each prefab names the asset it uses, and the manifests below expect the chain
      // Gold, Door, Wood to be read from it.
      Write("Assets/Supporter/Skins/Gold.prefab", "uses Assets/Prefabs/Door.prefab");
      Write("Assets/Editor/Tool.prefab");
      Write("AssetBundles/stale");

      EditorApplication.ExecuteMenuItem("Assets/[BraraRio] Build asset bundles");
      Assert.Contains(Logs, x => x.StartsWith("Asset bundles built successfully"));
      // The base manifest holds door's block with materials as its dependency, then materials
      // alone; the DLC manifest marks both base bundles with "!".
      Assert.Matches("^\\+materials_\\w{4}\ndoor_\\w{4}\nmaterials_\\w{4}\n$", File.ReadAllText("AssetBundles/brarario_bundles.manifest"));
      Assert.Matches("^\\+!materials_\\w{4}\n\\+!door_\\w{4}\ndlc_gold_\\w{4}\n$", File.ReadAllText("DLCs/Gold/AssetBundles/brarario_bundles.manifest"));
      // Assets under Assets/Editor get no bundle and are listed under "none".
      Assert.Equal("none\n    Assets/Editor/Tool.prefab", File.ReadAllText("assets_prefabs_no_bundle.txt").Trim());
      // A plain build leaves unknown files in AssetBundles; the clear rebuild below removes them.
      Assert.True(File.Exists("AssetBundles/stale"));

      EditorApplication.ExecuteMenuItem("BraraRio/Clear rebuild all asset bundles");
      Assert.False(File.Exists("AssetBundles/stale"));
      Assert.Equal(4, Directory.GetFiles("AssetBundles").Length);
    }
  }
}
