using Brarario.Core.Map;

namespace Brarario.Core.Terrain.Generation {
  /// <summary>
  /// Places a resource (a terrain material) into the generated terrain, around <see cref="Position"/>.
  /// </summary>
  public interface ITerrainResourceGenerator {
    Tile3i Position { get; }

    /// <summary>
    /// No material lies farther than this from Position (in the XY plane).
    /// </summary>
    RelTile1i MaxRadius { get; }

    /// <summary>
    /// Must run before the other members are used; with force it runs again after the generator
    /// was edited, otherwise a second call does nothing.
    /// </summary>
    void Initialize(IslandMap map, bool force);

    /// <summary>
    /// The result is used from one thread; generators of several chunks may run in parallel.
    /// </summary>
    ITerrainResourceChunkGenerator CreateChunkGenerator(Chunk2i chunk);
  }

  public interface ITerrainResourceChunkGenerator {
    void GenerateResource(Tile2i tile, TerrainGenerationBuffer buffer);
  }
}
