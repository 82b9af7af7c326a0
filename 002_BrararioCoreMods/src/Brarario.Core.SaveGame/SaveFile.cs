/*
 * Writes and reads a save file as indented JSON. Configs are held as IConfig, so each is stored
 * with the assembly-qualified name of its runtime type, and Read resolves that name to deserialize
 * the data into the right type. Read reports failure through its out parameter instead of
 * throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Brarario.Collections.ImmutableCollections;

namespace Brarario.Core.SaveGame {
  /// <summary>
  /// A save file: JSON with the format version, the game's mods and its configs, each config kept
  /// with its type's assembly-qualified name.
  /// </summary>
  public class SaveFile {
    public const int FORMAT_VERSION = 1;

    private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { WriteIndented = true };

    public readonly ImmutableArray<LoadedModInfo> Mods;
    public readonly ImmutableArray<IConfig> Configs;

    public SaveFile(ImmutableArray<LoadedModInfo> mods, ImmutableArray<IConfig> configs) {
      Mods = mods;
      Configs = configs;
    }

    public void Write(string path) {
      var root = new JsonObject {
        ["FormatVersion"] = FORMAT_VERSION,
        ["Mods"] = JsonSerializer.SerializeToNode(Mods.ToArray(), s_options),
        ["Configs"] = new JsonArray(Configs.Select(x => (JsonNode)new JsonObject {
          ["Type"] = x.GetType().AssemblyQualifiedName,
          ["Data"] = JsonSerializer.SerializeToNode(x, x.GetType(), s_options),
        }).ToArray()),
      };
      File.WriteAllText(path, root.ToJsonString(s_options));
    }

    public static Option<SaveFile> Read(string path, out Option<LoadFailInfo> fail) {
      fail = default;
      try {
        JsonNode root = JsonNode.Parse(File.ReadAllText(path));
        int version = (int)root["FormatVersion"];
        // Older or equal versions load with the current layout. For example, a file marked 2 while
        // FORMAT_VERSION is 1 fails as NewerVersion and carries 2.
        if (version > FORMAT_VERSION) {
          fail = new LoadFailInfo(LoadFailInfo.Reason.NewerVersion, version, null);
          return default;
        }
        return new SaveFile(
          root["Mods"].Deserialize<LoadedModInfo[]>(s_options).ToImmutableArray(),
          root["Configs"].AsArray()
            .Select(x => (IConfig)x["Data"].Deserialize(Type.GetType((string)x["Type"], true), s_options))
            .ToImmutableArray());
      }
      catch (Exception e) {
        // Any exception while reading, parsing or deserializing becomes Unreadable, with the
        // exception's message.
        fail = new LoadFailInfo(LoadFailInfo.Reason.Unreadable, null, new Localization.LocStrFormatted(e.Message));
        return default;
      }
    }
  }
}
