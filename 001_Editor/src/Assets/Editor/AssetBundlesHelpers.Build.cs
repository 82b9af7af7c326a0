/*
 * Builds Unity asset bundles for every bundleable asset in one editor call. Paths are filtered,
 * then sorted into common, dev-only and DLC lists by the bundle name that getBundleNameFromPath
 * derives. A validation text for each list is written, and the paths are grouped by bundle name
 * and handed to BuildPipeline. Failure comes back as false plus an error string rather than an
 * exception, and the bundle-to-DLC map comes back alongside the manifest.
 */
using System;
using System.IO;
using System.Linq;
using Brarario;
using Brarario.Collections;
using UnityEditor;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Editor
{
  public static partial class AssetBundlesHelpers
  {
    /// <summary>
    /// Bundles every asset under Assets/ except scripts, the bundling rule files and assets in
    /// Editor or Resources folders, which Unity never bundles. The RESULTS_* lists go to
    /// resultsDirPath ("" is the project folder).
    /// </summary>
    public static bool TryBuildAssetBundles(
      string outputPath,
      string resultsDirPath,
      BuildTarget target,
      bool clearRebuild,
      out AssetBundleManifest manifest,
      out Dict<string, string> bundleToDlc,
      out string error)
    {
      // The outs are set first so every failure return leaves them defined; bundleToDlc may still
      // hold entries added before an exception.
      manifest = null;
      bundleToDlc = new Dict<string, string>();
      var common = new Lyst<(string path, string bundleName)>();
      var devOnly = new Lyst<(string path, string bundleName)>();
      var dlcOnly = new Lyst<(string path, string bundleName)>();
      var noBundle = new Lyst<(string path, string bundleName)>();
      string[] ruleFiles = { COMBINE_ASSET_FILE_NAME, SPLIT_BY_DASH_ASSET_FILE_NAME, DEV_ONLY_FILE_NAME, DLC_ONLY_FILE_NAME };
      try
      {
        foreach (string path in AssetDatabase.GetAllAssetPaths())
        {
          if (path.EndsWith(".cs", StringComparison.Ordinal)
              || ruleFiles.Contains(Path.GetFileName(path))
              || path.Contains("/Editor/", StringComparison.Ordinal)
              || path.Contains("/Resources/", StringComparison.Ordinal))
          {
            // Of the excluded assets only prefabs are recorded, under the name "none", so the
            // no-bundle results file lists them; other excluded assets leave no trace.
            if (path.EndsWith(PREFAB_EXT, StringComparison.Ordinal))
            {
              noBundle.Add((path, "none"));
            }

            continue;
          }

          string bundleName = getBundleNameFromPath(path, out bool isDevOnly, out string dlcName);
          if (dlcName != "")
          {
            // A later asset with another DLC name overwrites the earlier entry for the same
            // bundle.
            bundleToDlc[bundleName] = dlcName;
          }

          (isDevOnly ? devOnly : dlcName != "" ? dlcOnly : common).Add((path, bundleName));
        }

        // The result lists are written before the build, so they exist even when the build then
        // throws.
        File.WriteAllText(Path.Combine(resultsDirPath, RESULTS_COMMON), validateAssets(common));
        File.WriteAllText(Path.Combine(resultsDirPath, RESULTS_DEV_ONLY), validateAssets(devOnly));
        File.WriteAllText(Path.Combine(resultsDirPath, RESULTS_DLC_ONLY), validateAssets(dlcOnly));
        File.WriteAllText(Path.Combine(resultsDirPath, RESULTS_NO_BUNDLE), validateAssets(noBundle));

        if (clearRebuild && Directory.Exists(outputPath))
        {
          Directory.Delete(outputPath, recursive: true);
        }

        // Grouping by name gives one build per bundle: a.png and b.png named "ui" plus c.mat named
        // "env" yield two builds; noBundle entries are left out.
        AssetBundleBuild[] builds = common.Concat(devOnly).Concat(dlcOnly)
          .GroupBy(x => x.bundleName, x => x.path)
          .Select(g => new AssetBundleBuild { assetBundleName = g.Key, assetNames = g.ToArray() })
          .ToArray();
        manifest = BuildPipeline.BuildAssetBundles(outputPath,
          builds,
          clearRebuild ? BuildAssetBundleOptions.ForceRebuildAssetBundle : BuildAssetBundleOptions.None,
          target);
      }
      catch (Exception e)
      {
        error = e.Message;
        return false;
      }

      // A null manifest means the build failed without throwing.
      if (manifest == null)
      {
        error = "BuildPipeline.BuildAssetBundles failed.";
        return false;
      }

      Debug.Log($"{common.Count + devOnly.Count + dlcOnly.Count} assets in {manifest.GetAllAssetBundles().Length} bundles " +
                $"({devOnly.Count} dev-only, {dlcOnly.Count} DLC), {noBundle.Count} prefabs without bundle");
      error = "";
      return true;
    }
  }
}
