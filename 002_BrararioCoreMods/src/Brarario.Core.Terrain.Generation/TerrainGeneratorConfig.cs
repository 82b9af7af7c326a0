using System;

namespace Brarario.Core.Terrain.Generation {
  /// <summary>
  /// Names the type that generates the game's terrain. A type name, so it is saved as text.
  /// </summary>
  public class TerrainGeneratorConfig : IConfig {
    public string GeneratorType { get; set; }

    public TerrainGeneratorConfig() { }

    public TerrainGeneratorConfig(Type generatorType) {
      GeneratorType = generatorType.AssemblyQualifiedName;
    }
  }

  /// <summary>
  /// Generates the terrain of a map chunk from its map cells.
  /// </summary>
  public class MapCellTerrainChunkGenerator { }
}
