/*
 * Finds, describes and loads mods. The mods a save lists are read from it through SaveFile, and
 * mods on disk are found by loading every DLL under a folder and keeping its exported concrete
 * DataOnlyMod types. A mod's name and version come from creating an instance with its
 * parameterless constructor. Its assembly-qualified type name is what a save lists and what
 * GetModTypeMaybe resolves again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core.Mods;

namespace Brarario.Core.SaveGame {
  public static class ModHelper {
    public static ImmutableArray<LoadedModInfo> LoadModsFromSaveFile(IFileSystemHelper fileSystemHelper, SaveFileInfo saveFile, out Option<LoadFailInfo> failOnFileLoad) {
      Option<SaveFile> file = SaveFile.Read(fileSystemHelper.GetFilePath(saveFile.NameNoExtension, FileType.SaveGame), out failOnFileLoad);
      // On a failed read the result is empty and the reason is in failOnFileLoad.
      return file.HasValue ? file.Value.Mods : ImmutableArray<LoadedModInfo>.Empty;
    }

    /// <summary>Null when no loaded assembly has the type.</summary>
    public static Type GetModTypeMaybe(string typeStr) => Type.GetType(typeStr, false);

    public static bool IsModType(Type type) => typeof(DataOnlyMod).IsAssignableFrom(type) && !type.IsAbstract;

    public static AvailableModData CreateModData(Type modType, Option<string> assetsPath) =>
      new AvailableModData(newMod(modType).Name, modType, assetsPath);

    public static LoadedModInfo CreateModInfo(Type modType) {
      DataOnlyMod mod = newMod(modType);
      return new LoadedModInfo(mod.Name, modType.AssemblyQualifiedName, mod.Version);
    }

    /// <summary>
    /// Throws if the type has no public parameterless constructor.
    /// </summary>
    private static DataOnlyMod newMod(Type modType) => (DataOnlyMod)Activator.CreateInstance(modType);

    /// <summary>
    /// The mod types of the assemblies in a folder and its subfolders; a mod's assets are the Assets
    /// folder beside its assembly.
    /// </summary>
    public static ImmutableArray<AvailableModData> FindMods(string dir) {
      if (!Directory.Exists(dir)) {
        return ImmutableArray<AvailableModData>.Empty;
      }
      return Directory.GetFiles(dir, "*.dll", SearchOption.AllDirectories).SelectMany(path => {
        string assets = Path.Combine(Path.GetDirectoryName(path), "Assets");
        try {
          return Assembly.LoadFrom(path).GetExportedTypes().Where(IsModType)
            .Select(x => CreateModData(x, Directory.Exists(assets) ? assets : null));
        }
        catch (Exception e) when (e is BadImageFormatException || e is FileLoadException) {
          // An assembly that cannot be loaded is logged and skipped, so one bad DLL does not stop
          // the search.
          Log.Error($"Failed to load mods from '{path}': {e.Message}");
          return Enumerable.Empty<AvailableModData>();
        }
      }).ToImmutableArray();
    }
  }
}
