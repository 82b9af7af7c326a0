/*
 * Deploys built Unity asset bundles and describes them in manifests. Both menu items build into
 * the "AssetBundles" folder for 64-bit Windows and then call TryDeployAssetBundles. That method
 * copies each bundle that is not dev-only into either the shared AssetBundles folder or a per-DLC
 * folder, then writes one dependency manifest per destination through
 * TryGenerateBrararioBundlesManifest. getBundleNameFromPath derives a bundle name from an asset
 * path, using marker text files in the asset's folder plus a short path hash. The "devonly_" and
 * "dlc_" prefixes it produces are what the deploy step tests to skip or route bundles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using Brarario;
using Brarario.Collections;
using UnityEditor;
using UnityEngine;
using Debug = UnityEngine.Debug;
using StringComparer = System.StringComparer;
using Exception = System.Exception;
using Encoding = System.Text.Encoding;
using UnityObject = UnityEngine.Object;

namespace Assets.Editor
{
  public static partial class AssetBundlesHelpers
  {
    /// <summary>
    /// Shared MD5 instance, used here only to derive the short path hash in bundle names.
    /// </summary>
    private static readonly MD5 s_md5 = MD5.Create();
    /// <summary>
    /// Directory segments compared ordinally, backslash included, against the asset's directory. An
    /// asset under one of them must have dlc_only.txt in its folder, and a DLC asset outside all of
    /// them is reported. Both cases are only logged.
    /// </summary>
    private static readonly string[] DLC_DIRS = new [] {"Assets\\Supporter"};

    /// <summary>
    /// Builds a plain-text report with one block per bundle: the bundle name, then each asset path
    /// indented four spaces, then a blank line. Blocks are ordered by their first path. For
    /// example, two assets "A/x.png" and "A/y.png" in bundle "b1" give "b1", "    A/x.png", "
    /// A/y.png" and an empty line, with linePrefix before every non-blank line. Nothing is
    /// rejected; only the text is returned.
    /// </summary>
    internal static string validateAssets(Lyst<(string path, string bundleName)> assets,
      string linePrefix = "")
    {
      var sb = new StringBuilder(1024);
      foreach (IGrouping<string, string> g in assets
        .GroupBy(x => x.bundleName, x => x.path)
        .OrderBy(x => x.FirstOrDefault()))
      {
        sb.Append(linePrefix);
        sb.AppendLine(g.Key);
        foreach (string path in g)
        {
          sb.Append(linePrefix);
          sb.Append("    ");
          sb.AppendLine(path);
        }

        sb.AppendLine();
      }

      return sb.ToString();
    }
    
    /// <summary>
    /// Marker files looked up in the asset's own folder by getBundleNameFromPath.
    /// </summary>
    private const string COMBINE_ASSET_FILE_NAME = "combine_assets.txt";
    private const string SPLIT_BY_DASH_ASSET_FILE_NAME = "split_assets_by_dash_prefix.txt";
    private const string DEV_ONLY_FILE_NAME = "dev_only.txt";
    /// <summary>
    /// The deploy step relies on these prefixes to recognise dev-only and DLC bundles.
    /// </summary>
    private const string DEV_ONLY_BUNDLE_PREFIX = "devonly_";
    private const string DLC_ONLY_BUNDLE_PREFIX = "dlc_";
    private const string DLC_ONLY_FILE_NAME = "dlc_only.txt";

    private const string RESULTS_COMMON = "assets_common.txt";
    private const string RESULTS_DEV_ONLY = "assets_dev_only.txt";
    private const string RESULTS_DLC_ONLY = "assets_dlc_only.txt";
    private const string RESULTS_NO_BUNDLE = "assets_prefabs_no_bundle.txt";

    private const string PREFAB_EXT = ".prefab";
    private const string SOUND_PREFAB_SUFFIX = "_sound.prefab";

    /// <summary>
    /// This item differs from rebuildAllAssetBundles only by passing false rather than true as the
    /// fourth build argument.
    /// </summary>
    [MenuItem("Assets/[BraraRio] Build asset bundles")]
    [UsedImplicitly]
    private static void buildAssetBundles()
    {
      var sw = Stopwatch.StartNew();
      if (!TryBuildAssetBundles("AssetBundles",
            "",
            BuildTarget.StandaloneWindows64,
            false,
            out AssetBundleManifest manifest,
            out Dict<string, string> bundleToDlc,
            out string err))
      {
        Debug.LogError("Failed to build asset bundles: " + err);
        return;
      }

      // Copy files to Brarario data path.
      if (!TryDeployAssetBundles("AssetBundles",
            ".",
            manifest,
            bundleToDlc,
            out err))
      {
        Debug.LogError("Failed to deploy asset bundles: " + err);
        return;
      }

      Debug.Log($"Asset bundles built successfully in {Math.Round(sw.Elapsed.TotalSeconds, 2)} s");
    }
    
    [MenuItem("BraraRio/Clear rebuild all asset bundles", isValidateFunction: false, 10)]
    private static void rebuildAllAssetBundles()
    {
      var sw = Stopwatch.StartNew();
      if (!TryBuildAssetBundles("AssetBundles",
            "",
            BuildTarget.StandaloneWindows64,
            true,
            out AssetBundleManifest manifest,
            out Dict<string, string> bundleToDlc,
            out string err))
      {
        Debug.LogError("Failed to build asset bundles: " + err);
        return;
      }

      // Copy files to Brarario data path.
      if (!TryDeployAssetBundles("AssetBundles",
            ".",
            manifest,
            bundleToDlc,
            out err))
      {
        Debug.LogError("Failed to deploy asset bundles: " + err);
        return;
      }

      Debug.Log($"Asset bundles built successfully in {Math.Round(sw.Elapsed.TotalSeconds, 2)} s");
    }

    /// <summary>
    /// Path to bundles and folder of game executable.
    /// </summary>
    public static bool TryDeployAssetBundles(
      string sourceDirPath,
      string outputRootDirPath,
      AssetBundleManifest manifest,
      Dict<string, string> bundleToDlc,
      out string error)
    {
      // Made absolute so it can be compared with each destination's absolute path, which avoids
      // copying a file onto itself.
      sourceDirPath = Path.GetFullPath(sourceDirPath);
      // In BraraRio we have the data path also as the executable path.
      var bundlesForManifest = new Dict<string, Lyst<string>>();
      foreach (string bundleName in manifest.GetAllAssetBundles())
      {
        // Dev-only bundles are neither copied nor listed in any manifest. A "devonly_dlc_" name is
        // also caught here.
        if (bundleName.StartsWith(DEV_ONLY_BUNDLE_PREFIX, StringComparison.Ordinal))
        {
          // Do nothing.
          continue;
        }

        string path;
        // DLC membership comes from bundleToDlc, and the name prefix must agree. A mismatch fails
        // the whole deploy, but files already copied stay in place.
        if (bundleToDlc.TryGetValue(bundleName, out string dlcName))
        {
          if (!bundleName.StartsWith(DLC_ONLY_BUNDLE_PREFIX, StringComparison.Ordinal))
          {
            // Mapping is wrong?
            error = $"DLC bundle {bundleName} does not start with prefix {DLC_ONLY_BUNDLE_PREFIX}";
            return false;
          }

          // For example, DLC "Pack1" with root "." gives "./DLCs/Pack1/AssetBundles".
          path = Path.Combine(outputRootDirPath, "DLCs", dlcName, "AssetBundles");

          addBundleToManifestBuild(bundleName, dlcName);
        }
        else
        {
          path = Path.Combine(outputRootDirPath, "AssetBundles");

          addBundleToManifestBuild(bundleName, "");
        }

        path = Path.GetFullPath(path);
        // Ordinal, case-sensitive comparison of the two absolute paths.
        if (sourceDirPath != path)
        {
          Directory.CreateDirectory(path);
          File.Copy(Path.Combine(sourceDirPath, bundleName),
            Path.Combine(path, bundleName),
            overwrite: true);
        }
      }

      // Generate dependencies.
      foreach (KeyValuePair<string, Lyst<string>> pair in bundlesForManifest)
      {
        string manifestPath;
        // An empty key is the base game; any other key is a DLC name and selects the "!" marking
        // in its manifest.
        bool isDlc = !string.IsNullOrEmpty(pair.Key);
        if (isDlc)
        {
          manifestPath = Path.Combine(outputRootDirPath,
            "DLCs",
            pair.Key,
            "AssetBundles",
            "brarario_bundles.manifest");
        }
        else
        {
          manifestPath = Path.Combine(outputRootDirPath,
            "AssetBundles",
            "brarario_bundles.manifest");
        }

        // A dependency passes if it is in no DLC or in the same DLC as this manifest, so the
        // base-game manifest accepts only bundles absent from bundleToDlc or mapped to "".
        if (!TryGenerateBrararioBundlesManifest(manifest,
              pair.Value,
              isDlc,
              name => !bundleToDlc.TryGetValue(name, out string bundleDlc) || bundleDlc == pair.Key,
              manifestPath,
              out error))
        {
          return false;
        }
      }

      error = "";
      return true;
      // Creates each destination's list on first use, so every key in bundlesForManifest has at
      // least one bundle.
      void addBundleToManifestBuild(string bundleName, string dlcName)
      {
        if (!bundlesForManifest.TryGetValue(dlcName, out var lyst))
        {
          lyst = new Lyst<string>();
          bundlesForManifest.Add(dlcName, lyst);
        }

        lyst.Add(bundleName);
      }
    }

    /// <summary>
    /// Writes a load-ordered text list. For each bundle, sorted case-insensitively, its
    /// dependencies are written depth-first, each on a "+" line, and then the bundle's own name.
    /// Shared dependencies are written again each time they are reached. For example, if A depends
    /// on B and B depends on C, the output is "+C", "+B", "A". In a DLC manifest, non-"dlc_"
    /// dependencies become "+!C" and "+!B". On any error, the file is not written.
    /// </summary>
    public static bool TryGenerateBrararioBundlesManifest(
      AssetBundleManifest manifest,
      IEnumerable<string> bundleNames,
      bool isDlc,
      Predicate<string> validateBundle,
      string manifestFilePath,
      out string error)
    {
      var sb = new StringBuilder(1024);

      bool collectAndValidateDeps(string name, int level, out string err)
      {
        // The top bundle starts at level 1, and recursion stops with an error once the level
        // exceeds 50. A cyclic dependency chain therefore ends in this error rather than a stack
        // overflow.
        if (level > 50)
        {
          err = "Infinite recursion in package deps?";
          return false;
        }

        foreach (string dep in manifest.GetDirectDependencies(name))
        {
          // The predicate is checked before recursing, so the first disallowed dependency is the
          // one reported.
          if (!validateBundle(dep))
          {
            err = "Bundle '" + dep + "' did not pass predicate check.";
            return false;
          }

          if (!collectAndValidateDeps(dep, level + 1, out err))
          {
            return false;
          }

          sb.Append('+');
          // Never true for the base-game manifest, where isDlc is false.
          if (isDlc && !dep.StartsWith(DLC_ONLY_BUNDLE_PREFIX, StringComparison.Ordinal))
          {
            // This bundle is from a DLC, we must mark it coming from a different package.
            sb.Append('!');
          }

          sb.Append(dep);
          sb.Append('\n');
        }

        err = "";
        return true;
      }

      // Sorting makes the output independent of the order in which bundles were listed.
      foreach (string bundleName in bundleNames.OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
      {
        if (!collectAndValidateDeps(bundleName, 1, out error))
        {
          return false;
        }

        sb.Append(bundleName);
        sb.Append('\n');
      }

      File.WriteAllText(manifestFilePath, sb.ToString());
      error = "";
      return true;
    }

    /// <summary>
    /// Returns the lowercased name "[devonly_][dlc_]&lt;base&gt;_&lt;4 hex digits&gt;". For
    /// example, "Assets/Props/Tree.prefab" with no marker files becomes "tree_" plus the hash of
    /// its own path. The out parameters report dev-only status and the DLC name, which is "" when
    /// there is none.
    /// </summary>
    private static string getBundleNameFromPath(string path, out bool isDevOnly, out string dlcName)
    {
      // Replace sound prefabs with the ones they are used for.
      if (path.EndsWith(SOUND_PREFAB_SUFFIX, StringComparison.OrdinalIgnoreCase))
      {
        // Try to get the non-sound prefab from directory name.
        var parPrefabPath = Path
          .GetDirectoryName(path)
          .Replace('\\', '/')
          .Trim('/') + PREFAB_EXT;
        // For example, "Assets/X/Door/door_sound.prefab" maps to "Assets/X/Door.prefab". If that
        // file exists, the sound prefab is named like it and lands in the same bundle.
        if (File.Exists(parPrefabPath))
        {
          path = parPrefabPath;
        }
      }

      string dir = Path.GetDirectoryName(path);
      string devOnlyFilePath = Path.Combine(dir, DEV_ONLY_FILE_NAME);
      string fileName = Path.GetFileNameWithoutExtension(path);
      string bundleOrFilePrefix = "";

      if (File.Exists(devOnlyFilePath))
      {
        // An empty or blank-only file marks the whole folder dev-only. Otherwise, only files whose
        // names without extension appear as whole lines are dev-only.
        var devOnlyFiles = File.ReadAllLines(devOnlyFilePath)
          .ToLyst(x => !string.IsNullOrEmpty(x));
        // Dev only
        if (devOnlyFiles.IsEmpty || devOnlyFiles.Contains(fileName))
        {
          isDevOnly = true;
          bundleOrFilePrefix = DEV_ONLY_BUNDLE_PREFIX;
        }
        else
        {
          isDevOnly = false;
        }
      }
      else
      {
        isDevOnly = false;
      }

      // DLC
      string dlcOnlyFilePath = Path.Combine(dir, DLC_ONLY_FILE_NAME);
      if (File.Exists(dlcOnlyFilePath))
      {
        // The DLC name is trimmed. An empty name becomes "unknown", and a newline still inside
        // means several lines; these become underscores. Both cases are logged, but naming
        // continues.
        dlcName = File.ReadAllText(dlcOnlyFilePath).Trim();
        bundleOrFilePrefix += DLC_ONLY_BUNDLE_PREFIX;

        if (dlcName == "")
        {
          Debug.LogError($"DLC file {dlcOnlyFilePath} has no DLC name inside.");
          dlcName = "unknown";
        }
        else if (dlcName.Contains('\n'))
        {
          Debug.LogError($"DLC file {dlcOnlyFilePath} has no DLC name with a new line in it.");
          dlcName = dlcName.Replace('\n', '_')
                           .Replace('\r', '_');
        }

        // The DLC location rule is only reported; the asset keeps its DLC name and prefix.
        bool ok = false;
        foreach (var requiredPathSegment in DLC_DIRS)
        {
          if (dir.Contains(requiredPathSegment, StringComparison.Ordinal))
          {
              ok = true;
              break;
          }
        }

        if (!ok)
        {
          Debug.LogError($"Path of asset '{fileName}' in '{dir}' does not contain any of the " + 
            "specified asset path segments. Either add path segment or remove this asset from DLC." +
            "Required segments:\n" +
            DLC_DIRS.JoinStrings("\n"));
        }
      }
      else
      {
        // Logs once for each matching segment.
        foreach (var requiredPathSegment in DLC_DIRS)
        {
          if (dir.Contains(requiredPathSegment, StringComparison.Ordinal))
          {
            Debug.LogError($"Path of asset '{fileName}' in '{dir}' contains " +
              $"'{requiredPathSegment}' but it is not part of any DLC, missing dlc_only.txt?");
          }
        }

        dlcName = "";
      }

      string bundleName;
      string bundlingPath;
      // Non-prefab files, and prefabs in a folder with combine_assets.txt, are grouped per folder.
      // Any other prefab gets its own bundle named after the file.
      if (Path.GetExtension(path) != PREFAB_EXT
          || File.Exists(Path.Combine(dir, COMBINE_ASSET_FILE_NAME)))
      {
        if (File.Exists(Path.Combine(dir, SPLIT_BY_DASH_ASSET_FILE_NAME)))
        {
          // With the split marker, the folder is split by the text before the first '-': "Rock-01"
          // and "Rock-02" both give "Rock". A leading dash, as in "-x", keeps the whole name.
          int i = fileName.IndexOf('-');
          if (i > 0)
          {
            bundleName = fileName.Substring(0, i);
          }
          else
          {
            bundleName = fileName;
          }

          // All split bundles from one folder hash the same directory, so only their base names
          // tell them apart.
          bundlingPath = dir;
        }
        else
        {
          bundleName = Path.GetFileName(dir);
          bundlingPath = dir;
        }
      }
      else
      {
        bundleName = fileName;
        bundlingPath = path;
      }

      // The first two bytes of the MD5 of the UTF-8 grouping path, as four hex digits. They
      // separate bundles with equal base names from different folders.
      string pathHash = s_md5.ComputeHash(Encoding.UTF8.GetBytes(bundlingPath))
        .Take(2)
        .Select(x => x.ToString("X2"))
        .JoinStrings();
      // devonly_ is prepended before dlc_, so a dev-only DLC asset's bundle starts with "devonly_"
      // and is skipped at deploy.
      bundleName = bundleOrFilePrefix + bundleName + "_" + pathHash;

      return bundleName.ToLowerInvariant();
    }
  }
}
