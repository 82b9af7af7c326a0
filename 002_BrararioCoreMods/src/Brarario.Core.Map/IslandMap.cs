/*
 * Holds the ground heights and surfaces of a square map in flat row-major arrays, indexed by a
 * tile's offset from Origin.
 */
namespace Brarario.Core.Map {
  /// <summary>
  /// The ground of a square area of SizeTiles x SizeTiles tiles starting at Origin.
  /// </summary>
  public class IslandMap {
    public readonly Tile2i Origin;
    public readonly int SizeTiles;
    private readonly HeightTilesF[] m_groundHeights;
    private readonly CellSurfaceProto[] m_surfaces;

    public IslandMap(Tile2i origin, int sizeTiles, HeightTilesF[] groundHeights, CellSurfaceProto[] surfaces) {
      Origin = origin;
      SizeTiles = sizeTiles;
      m_groundHeights = groundHeights;
      m_surfaces = surfaces;
    }

    public bool IsInside(Tile2i tile) {
      var rel = tile - Origin;
      // Casting to uint folds the negative check into one comparison: a tile left of Origin gives
      // rel.X = -1, which becomes 4294967295 and fails.
      return (uint)rel.X < (uint)SizeTiles && (uint)rel.Y < (uint)SizeTiles;
    }

    public HeightTilesF GetGroundHeight(Tile2i tile) => m_groundHeights[indexOf(tile)];

    public CellSurfaceProto GetSurface(Tile2i tile) => m_surfaces[indexOf(tile)];

    /// <summary>
    /// Row-major order: with SizeTiles 4, offset (1, 2) is index 9. Tiles outside the map are not
    /// checked here.
    /// </summary>
    private int indexOf(Tile2i tile) {
      var rel = tile - Origin;
      return rel.Y * SizeTiles + rel.X;
    }
  }
}
