// Stand-in for Unity's asset bundle build: each bundle is a text file listing its assets. An
// asset's dependencies are the other assets whose paths its text names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEditor {
  public enum BuildTarget {
    StandaloneOSX = 2,
    StandaloneWindows = 5,
    StandaloneWindows64 = 19,
    StandaloneLinux64 = 24,
  }

  [Flags]
  public enum BuildAssetBundleOptions {
    None = 0,
    ForceRebuildAssetBundle = 32,
  }

  public struct AssetBundleBuild {
    public string assetBundleName;
    public string[] assetNames;
  }

  public static class BuildPipeline {
    /// <summary>
    /// A bundle file is rewritten only when its asset list changed, unless the rebuild is forced.
    /// </summary>
    public static AssetBundleManifest BuildAssetBundles(string outputPath, AssetBundleBuild[] builds,
      BuildAssetBundleOptions options, BuildTarget targetPlatform) {
      Directory.CreateDirectory(outputPath);
      Dictionary<string, string> bundleOfAsset = builds
        .SelectMany(b => b.assetNames.Select(a => (asset: a, bundle: b.assetBundleName)))
        .ToDictionary(x => x.asset, x => x.bundle);
      var dependencies = new Dictionary<string, string[]>();
      foreach (AssetBundleBuild build in builds) {
        string text = string.Concat(build.assetNames.Where(File.Exists).Select(File.ReadAllText));
        dependencies[build.assetBundleName] = bundleOfAsset
          .Where(x => x.Value != build.assetBundleName && text.Contains(x.Key, StringComparison.Ordinal))
          .Select(x => x.Value)
          .Distinct()
          .OrderBy(x => x, StringComparer.Ordinal)
          .ToArray();
        string file = Path.Combine(outputPath, build.assetBundleName);
        string content = $"{targetPlatform}\n" + string.Concat(build.assetNames.Select(x => x + "\n"));
        if (options.HasFlag(BuildAssetBundleOptions.ForceRebuildAssetBundle) || !File.Exists(file) || File.ReadAllText(file) != content) {
          File.WriteAllText(file, content);
        }
      }
      return new AssetBundleManifest(dependencies);
    }
  }
}
