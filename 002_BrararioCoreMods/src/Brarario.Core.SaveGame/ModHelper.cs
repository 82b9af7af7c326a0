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
      return file.HasValue ? file.Value.Mods : ImmutableArray<LoadedModInfo>.Empty;
    }

    /// <summary>Null when no loaded assembly has the type.</summary>
    public static Type GetModTypeMaybe(string typeStr) => Type.GetType(typeStr, false);

    /// <summary>A mod's version is its assembly's major version.</summary>
    public static LoadedModInfo CreateModInfo(string name, Type modType) =>
      new LoadedModInfo(name, modType.AssemblyQualifiedName, modType.Assembly.GetName().Version?.Major ?? 0);

    /// <summary>
    /// The mods have no common base type, so a mod type is a public concrete class named *Mod.
    /// </summary>
    public static bool IsModType(Type type) => type.IsClass && !type.IsAbstract && type.Name.EndsWith("Mod", StringComparison.Ordinal);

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
            .Select(x => new AvailableModData(x.Name, x, Directory.Exists(assets) ? assets : null));
        }
        catch (Exception e) when (e is BadImageFormatException || e is FileLoadException) {
          Log.Error($"Failed to load mods from '{path}': {e.Message}");
          return Enumerable.Empty<AvailableModData>();
        }
      }).ToImmutableArray();
    }
  }
}
