// Stand-in for Unity's asset database and importers: the assets are the files under Assets/ of the
// project folder (the current directory); importing an asset creates its importer and runs the
// AssetPostprocessors' OnPreprocessModel / OnPreprocessTexture on it. Nothing is converted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEditor {
  public static class AssetDatabase {
    private static readonly string[] MODEL_EXTS = { ".fbx", ".obj", ".blend", ".dae" };
    /// <summary>
    /// Other image types that Unity imports as textures, such as .bmp or .tif, get a plain
    /// AssetImporter here.
    /// </summary>
    private static readonly string[] TEXTURE_EXTS = { ".png", ".exr", ".jpg", ".tga", ".psd" };
    private static readonly Dictionary<string, AssetImporter> s_importers = new Dictionary<string, AssetImporter>();

    /// <summary>
    /// The files under Assets/, with '/' separators, without .meta files.
    /// </summary>
    public static string[] GetAllAssetPaths() => !Directory.Exists("Assets")
      ? Array.Empty<string>()
      : Directory.GetFiles("Assets", "*", SearchOption.AllDirectories)
        .Where(x => !x.EndsWith(".meta", StringComparison.Ordinal))
        .Select(x => x.Replace('\\', '/'))
        .OrderBy(x => x, StringComparer.Ordinal)
        .ToArray();

    public static void ImportAsset(string path) {
      string ext = Path.GetExtension(path).ToLowerInvariant();
      AssetImporter importer = MODEL_EXTS.Contains(ext) ? new ModelImporter()
        : TEXTURE_EXTS.Contains(ext) ? new TextureImporter()
        : new AssetImporter();
      importer.assetPath = path;
      // Each import makes a new importer with default settings, so earlier changes are lost; Unity
      // keeps saved importer settings in the asset's .meta file.
      s_importers[path] = importer;
      if (importer.GetType() == typeof(AssetImporter)) {
        return;
      }
      string message = importer is ModelImporter ? "OnPreprocessModel" : "OnPreprocessTexture";
      // Postprocessors run in the order EditorReflection gives them, not sorted by
      // GetPostprocessOrder as in Unity.
      foreach (Type type in EditorReflection.EditorTypes().Where(t => t.IsSubclassOf(typeof(AssetPostprocessor)))) {
        var postprocessor = (AssetPostprocessor)Activator.CreateInstance(type);
        postprocessor.assetPath = path;
        postprocessor.assetImporter = importer;
        EditorReflection.Send(postprocessor, message);
      }
    }

    internal static AssetImporter GetImporter(string path) => s_importers.TryGetValue(path, out AssetImporter i) ? i : null;
  }

  public class AssetPostprocessor {
    public string assetPath { get; internal set; }

    public AssetImporter assetImporter { get; internal set; }
  }

  public class AssetImporter : UnityEngine.Object {
    public string assetPath { get; internal set; }

    /// <summary>
    /// The importer of an asset imported with AssetDatabase.ImportAsset, else null.
    /// </summary>
    public static AssetImporter GetAtPath(string path) => AssetDatabase.GetImporter(path);
  }

  public enum ModelImporterMaterialImportMode {
    None,
    ImportStandard,
    ImportViaMaterialDescription,
  }

  public sealed class ModelImporter : AssetImporter {
    public ModelImporterMaterialImportMode materialImportMode { get; set; } = ModelImporterMaterialImportMode.ImportViaMaterialDescription;
  }

  public enum TextureImporterType {
    Default,
    NormalMap,
  }

  public enum TextureImporterNPOTScale {
    None,
    ToNearest,
    ToLarger,
    ToSmaller,
  }

  public enum TextureImporterAlphaSource {
    None,
    FromInput,
    FromGrayScale,
  }

  public enum TextureImporterFormat {
    Automatic = -1,
    RGB24 = 3,
    RGBA32 = 4,
    RHalf = 15,
    RGHalf = 16,
    RGBAHalf = 17,
  }

  public sealed class TextureImporterPlatformSettings {
    public TextureImporterFormat format { get; set; } = TextureImporterFormat.Automatic;

    public int maxTextureSize { get; set; } = 2048;

    public bool overridden { get; set; }

    public override string ToString() => $"{{format {format}, maxTextureSize {maxTextureSize}, overridden {overridden}}}";
  }

  public sealed class TextureImporter : AssetImporter {
    public TextureImporterType textureType { get; set; } = TextureImporterType.Default;
    public TextureImporterNPOTScale npotScale { get; set; } = TextureImporterNPOTScale.ToNearest;
    public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    public int maxTextureSize { get; set; } = 2048;
    public bool sRGBTexture { get; set; } = true;
    public bool mipmapEnabled { get; set; } = true;
    public TextureImporterAlphaSource alphaSource { get; set; } = TextureImporterAlphaSource.FromInput;

    /// <summary>
    /// Stand-in: the settings last given to SetPlatformTextureSettings.
    /// </summary>
    public TextureImporterPlatformSettings platformSettings { get; private set; }

    public void SetPlatformTextureSettings(TextureImporterPlatformSettings platformSettings) => this.platformSettings = platformSettings;
  }
}
