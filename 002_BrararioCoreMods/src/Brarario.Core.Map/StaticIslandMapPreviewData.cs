using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Brarario.Collections.ImmutableCollections;

namespace Brarario.Core.Map {
  /// <summary>
  /// A map made ahead and shipped with the game, as the new game wizard shows it. Read from the
  /// map's JSON file.
  /// </summary>
  public class StaticIslandMapPreviewData {
    public string Name { get; set; }
    public string PreviewPrefabPath { get; set; }
    public string Description { get; set; }
    public string Difficulty { get; set; }
    public string DifficultyTooltip { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    /// <summary>
    /// Product id to the quantity the map holds.
    /// </summary>
    public Dictionary<string, long> Resources { get; set; } = new Dictionary<string, long>();
    public IslandMapDifficultyConfig DifficultyConfig { get; set; } = new IslandMapDifficultyConfig();
    public StaticIslandMapProviderConfig ProviderConfig { get; set; }

    public StaticIslandMapProviderConfig GetConfig() => ProviderConfig;

    /// <summary>
    /// Every map file (*.json) of the folder, by file name.
    /// </summary>
    public static ImmutableArray<StaticIslandMapPreviewData> LoadAll(string dirPath) =>
      Directory.GetFiles(dirPath, "*.json").OrderBy(x => x)
        .Select(x => JsonSerializer.Deserialize<StaticIslandMapPreviewData>(File.ReadAllText(x)))
        .ToImmutableArray();
  }

  public class StaticIslandMapProviderConfig : IConfig {
    /// <summary>
    /// The map file's name without extension.
    /// </summary>
    public string MapName { get; set; }
  }

  /// <summary>
  /// Provides the island map of a game from a map shipped with it (StaticIslandMapProviderConfig).
  /// </summary>
  public class StaticIslandMapProvider { }

  /// <summary>
  /// Names the type that provides the game's island map. A type name, so it is saved as text.
  /// </summary>
  public class IslandMapGeneratorConfig : IConfig {
    public string ProviderType { get; set; }

    public IslandMapGeneratorConfig() { }

    public IslandMapGeneratorConfig(System.Type providerType) {
      ProviderType = providerType.AssemblyQualifiedName;
    }
  }
}
