// Stand-in for Unity's ScriptableObject and AssetBundleManifest.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class ScriptableObject : Object { }

  public sealed class AssetBundleManifest : Object {
    private readonly IReadOnlyDictionary<string, string[]> m_dependencies;

    /// <param name="dependencies">Each bundle's direct dependencies, in build order.</param>
    public AssetBundleManifest(IReadOnlyDictionary<string, string[]> dependencies) {
      m_dependencies = dependencies;
    }

    public string[] GetAllAssetBundles() => m_dependencies.Keys.ToArray();

    public string[] GetDirectDependencies(string assetBundleName) => m_dependencies[assetBundleName];
  }
}
