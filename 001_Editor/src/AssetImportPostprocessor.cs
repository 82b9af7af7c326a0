/*
 * Adjusts Unity import settings before models and textures are imported, judging only by the asset
 * path. Models ending in .fbx or .obj, in any letter case, get material import switched off.
 * Textures ending in .exr or .png whose path contains both "Generated" and "Animations" get
 * linear, clamped settings with no mipmaps, plus a platform format chosen by file suffix, and then
 * return early. Any other .png is made a normal map or a linear texture according to keywords in
 * its path.
 */
using JetBrains.Annotations;
using UnityEditor;
using UnityEngine;

public class AssetImportPostProcessor : AssetPostprocessor
{
  public void OnPreprocessModel()
  {
    // Unity calls OnPreprocessModel only for model imports, so assetImporter is a ModelImporter
    // here.
    var modelImporter = (ModelImporter) assetImporter;
    if (assetPath.EndsWith(".fbx", System.StringComparison.OrdinalIgnoreCase) ||
        assetPath.EndsWith(".obj", System.StringComparison.OrdinalIgnoreCase))
    {
      // The importer creates no materials for these files, and each affected path is logged as a
      // warning.
      modelImporter.materialImportMode = ModelImporterMaterialImportMode.None;
      Debug.LogWarning("Material set to None: " + assetPath);
    }
  }

  [UsedImplicitly]
  public void OnPreprocessTexture()
  {
    var textureImporter = (TextureImporter) assetImporter;
    // This extension check is case-sensitive, unlike the later .png check, so a file ending in
    // ".PNG" never reaches the animation-texture branch.
    if (assetPath.EndsWith(".exr") || assetPath.EndsWith(".png"))
    {
      if (assetPath.Contains("Generated") &&
          assetPath.Contains("Animations"))
      {
        // Keeps texel values as stored: no power-of-two rescaling, clamped sampling, linear
        // (non-sRGB) values, no mip levels and no alpha source.
        textureImporter.npotScale = TextureImporterNPOTScale.None;
        textureImporter.wrapMode = TextureWrapMode.Clamp;
        textureImporter.maxTextureSize = 16384;
        textureImporter.sRGBTexture = false;
        textureImporter.mipmapEnabled = false;
        textureImporter.alphaSource = TextureImporterAlphaSource.None;
        if (assetPath.Contains("_vert.exr"))
        {
          var settings = new TextureImporterPlatformSettings();
          // "Xy_vert.exr" is tested first and gets two half-float channels, "Z_vert.exr" gets one,
          // and any other "_vert.exr" gets four.
          if (assetPath.Contains("Xy_vert.exr"))
          {
            settings.format = TextureImporterFormat.RGHalf;
          }
          else if (assetPath.Contains("Z_vert.exr"))
          {
            settings.format = TextureImporterFormat.RHalf;
          }
          else
          {
            settings.format = TextureImporterFormat.RGBAHalf;
          }

          settings.maxTextureSize = 16384;
          // The override flag must be set, or the chosen format and size do not replace the
          // default platform settings.
          settings.overridden = true;
          textureImporter.SetPlatformTextureSettings(settings);
        }
        else if (assetPath.Contains("_norm.png") || assetPath.Contains("_tang.png"))
        {
          var settings = new TextureImporterPlatformSettings();
          settings.format = TextureImporterFormat.RGB24;
          settings.maxTextureSize = 16384;
          settings.overridden = true;
          textureImporter.SetPlatformTextureSettings(settings);
        }
        else
        {
          // The texture still keeps the data settings applied above, because the early return
          // below follows this branch too.
          Debug.LogWarning($"'{assetPath}' unexpectedly picked up while trying to preprocess animation textures.");
        }

        // Returning here keeps the normal-map and metallic rules below from also matching a .png
        // in the animation folders.
        return;
      }
    }

    if (assetPath.EndsWith(".png", System.StringComparison.OrdinalIgnoreCase))
    {
      // Matches anywhere in the path and in any case, so a folder named "Normals" marks every .png
      // inside it.
      if (assetPath.IndexOf("normals", System.StringComparison.OrdinalIgnoreCase) >= 0)
      {
        textureImporter.textureType = TextureImporterType.NormalMap;
        Debug.LogWarning("Texture set to NormalMap: " + assetPath);
      }
      else if (assetPath.IndexOf("smoothmetal", System.StringComparison.OrdinalIgnoreCase) >= 0 ||
               assetPath.IndexOf("metal-smooth", System.StringComparison.OrdinalIgnoreCase) >= 0 ||
               assetPath.IndexOf("metallic", System.StringComparison.OrdinalIgnoreCase) >= 0)
      {
        // Reached only when the path lacks "normals"; any of the three keywords makes the texture
        // linear.
        textureImporter.sRGBTexture = false;
        Debug.LogWarning("Texture set to non-RGB: " + assetPath);
      }
    }
  }
}
