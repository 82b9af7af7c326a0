using System.Collections;
using Brarario.Core.Prototypes;

namespace Brarario.Core.Map {
  public class SquareMapGeneratorConfig {
    public int SizeTiles = 256;
    public HeightTilesF GroundHeight;
    public Proto.ID SurfaceProtoId;
  }

  /// <summary>
  /// Generates a flat square map centered on tile (0, 0), covered by one surface.
  /// </summary>
  public class SquareMapGenerator {
    private readonly SquareMapGeneratorConfig m_config;
    private readonly ProtosDb m_protosDb;
    private IslandMap m_map;

    public SquareMapGenerator(SquareMapGeneratorConfig config, ProtosDb protosDb) {
      m_config = config;
      m_protosDb = protosDb;
    }

    /// <summary>
    /// Yields after each row of tiles, so a caller can spread the work over frames.
    /// </summary>
    public IEnumerable GenerateIslandMapTimeSliced() {
      int size = m_config.SizeTiles;
      var surface = m_protosDb.GetOrThrow<CellSurfaceProto>(m_config.SurfaceProtoId);
      var heights = new HeightTilesF[size * size];
      var surfaces = new CellSurfaceProto[size * size];
      for (int y = 0; y < size; y++) {
        for (int x = 0; x < size; x++) {
          heights[y * size + x] = m_config.GroundHeight;
          surfaces[y * size + x] = surface;
        }
        yield return null;
      }
      m_map = new IslandMap(new Tile2i(-size / 2, -size / 2), size, heights, surfaces);
    }

    public IslandMap GetMapAndClear() {
      var map = m_map;
      m_map = null;
      return map;
    }
  }
}
