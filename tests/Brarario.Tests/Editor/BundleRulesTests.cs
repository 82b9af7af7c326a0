/*
 * Tests the asset bundle rules of AssetBundlesHelpers inside a fresh temp project folder. Bundle
 * naming is checked through the private getBundleNameFromPath, called by reflection, after marker
 * files are written into asset folders to change how that folder's assets are named, grouped,
 * marked dev only or assigned to a DLC. Manifest generation and deployment are driven with a
 * hand-built AssetBundleManifest, and the tests check the exact manifest text or the error string
 * returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Editor;
using Brarario.Collections;
using UnityEngine;
using Xunit;

namespace BrararioTests.Editor {
  public class BundleRulesTests : EditorTestBase {
    private static string bundleName(string path, out bool isDevOnly, out string dlcName) {
      // Reflection writes the method's out values back into this array, so slots 1 and 2 are read
      // after Invoke.
      var args = new object[] { path, null, null };
      var name = (string)typeof(AssetBundlesHelpers)
        .GetMethod("getBundleNameFromPath", BindingFlags.NonPublic | BindingFlags.Static)
        .Invoke(null, args);
      isDevOnly = (bool)args[1];
      dlcName = (string)args[2];
      return name;
    }

    private static string bundleName(string path) => bundleName(path, out _, out _);

    [Fact]
    public void Bundle_names_follow_folder_rules() {
      // Names are expected as a lower-case name, an underscore and four hex digits; Wall.png takes
      // its folder's name, textures, while Door.prefab takes its own.
      Assert.Matches("^door_[0-9a-f]{4}$", bundleName("Assets/Props/Door.prefab"));
      Assert.Matches("^textures_[0-9a-f]{4}$", bundleName("Assets/Textures/Wall.png"));

      // Once Door.prefab exists, assets in the Door folder beside it share its bundle, whereas
      // Lamp has no such asset, so lamp_sound gets a bundle of its own.
      Write("Assets/Props/Door.prefab");
      Assert.Equal(bundleName("Assets/Props/Door.prefab"), bundleName("Assets/Props/Door/open_sound.prefab"));
      Assert.Matches("^lamp_sound_", bundleName("Assets/Props/Lamp/lamp_sound.prefab"));

      Write("Assets/Houses/combine_assets.txt");
      Assert.Equal(bundleName("Assets/Houses/Barn.prefab"), bundleName("Assets/Houses/Villa.prefab"));
      Assert.Matches("^houses_", bundleName("Assets/Houses/Barn.prefab"));

      Write("Assets/Cars/split_assets_by_dash_prefix.txt");
      Assert.Equal(bundleName("Assets/Cars/truck-red.mat"), bundleName("Assets/Cars/truck-blue.mat"));
      Assert.Matches("^truck_", bundleName("Assets/Cars/truck-red.mat"));
      Assert.Matches("^bus_", bundleName("Assets/Cars/bus.mat"));
    }

    [Fact]
    public void Bundle_names_mark_dev_only_and_dlc_assets() {
      // An empty dev_only.txt marks the whole folder, and the name gains a devonly_ prefix.
      Write("Assets/Dev/dev_only.txt");
      Assert.Matches("^devonly_probe_", bundleName("Assets/Dev/Probe.prefab", out bool devOnly, out string dlc));
      Assert.True(devOnly);
      Assert.Equal("", dlc);

      // A dev_only.txt that lists names marks only those assets, so Gizmo is dev only and Hammer
      // is not.
      Write("Assets/Tools/dev_only.txt", "Gizmo\n");
      bundleName("Assets/Tools/Gizmo.prefab", out devOnly, out _);
      Assert.True(devOnly);
      Assert.Matches("^hammer_", bundleName("Assets/Tools/Hammer.prefab", out devOnly, out _));
      Assert.False(devOnly);

      Write("Assets/Supporter/Skins/dlc_only.txt", "GoldPack\n");
      Assert.Matches("^dlc_gold_", bundleName("Assets/Supporter/Skins/Gold.prefab", out _, out dlc));
      Assert.Equal("GoldPack", dlc);

      // A dlc_only.txt holding only whitespace gives the DLC name "unknown" and logs a message.
      Write("Assets/Supporter/Hats/dlc_only.txt", " ");
      bundleName("Assets/Supporter/Hats/Cap.prefab", out _, out dlc);
      Assert.Equal("unknown", dlc);
      Assert.Contains(Logs, x => x.Contains("has no DLC name inside"));
    }

    private static AssetBundleManifest manifest(params (string bundle, string[] deps)[] bundles) {
      var deps = new Dictionary<string, string[]>();
      foreach ((string bundle, string[] d) in bundles) {
        deps[bundle] = d;
      }
      return new AssetBundleManifest(deps);
    }

    [Fact]
    public void Dlc_manifest_lists_deepest_dependencies_first_and_marks_base_ones() {
      // Expected text, one block per bundle with deepest first: dlc_mat lists +!wood, then
      // dlc_skin lists wood through dlc_mat, dlc_mat, wood again through door, then door. "+"
      // opens each dependency line, "!" marks bundles not in the list passed in, and repeats are
      // kept.
      AssetBundleManifest m = manifest(("dlc_skin", new[] { "dlc_mat", "door" }), ("dlc_mat", new[] { "wood" }),
        ("door", new[] { "wood" }), ("wood", new string[0]));

      Assert.True(AssetBundlesHelpers.TryGenerateBrararioBundlesManifest(m, new[] { "dlc_skin", "dlc_mat" }, true, _ => true, "dlc.manifest", out _));
      Assert.Equal("+!wood\ndlc_mat\n+!wood\n+dlc_mat\n+!wood\n+!door\ndlc_skin\n", File.ReadAllText("dlc.manifest"));
    }

    [Fact]
    public void Manifest_fails_on_dependency_cycle() {
      // a and b depend on each other, so generation stops with an error instead of returning a
      // manifest.
      AssetBundleManifest m = manifest(("a", new[] { "b" }), ("b", new[] { "a" }));

      Assert.False(AssetBundlesHelpers.TryGenerateBrararioBundlesManifest(m, new[] { "a" }, false, _ => true, "base.manifest", out string error));
      Assert.Equal("Infinite recursion in package deps?", error);
    }

    [Fact]
    public void Deploy_fails_for_dlc_bundle_without_prefix() {
      // The bundle file must exist under AssetBundles; the DLC mapping then fails on the name
      // lacking the dlc_ prefix.
      Write("AssetBundles/skin");
      var bundleToDlc = new Dict<string, string> { { "skin", "GoldPack" } };

      Assert.False(AssetBundlesHelpers.TryDeployAssetBundles("AssetBundles", ".", manifest(("skin", new string[0])), bundleToDlc, out string error));
      Assert.Equal("DLC bundle skin does not start with prefix dlc_", error);
    }

    [Fact]
    public void Deploy_fails_for_dependency_on_another_dlc() {
      Write("AssetBundles/dlc_skin");
      Write("AssetBundles/dlc_hat");
      var bundleToDlc = new Dict<string, string> { { "dlc_skin", "GoldPack" }, { "dlc_hat", "HatPack" } };
      // dlc_skin depends on dlc_hat of another DLC, which fails the predicate check on
      // dependencies.
      AssetBundleManifest m = manifest(("dlc_skin", new[] { "dlc_hat" }), ("dlc_hat", new string[0]));

      Assert.False(AssetBundlesHelpers.TryDeployAssetBundles("AssetBundles", ".", m, bundleToDlc, out string error));
      Assert.Equal("Bundle 'dlc_hat' did not pass predicate check.", error);
    }
  }
}
