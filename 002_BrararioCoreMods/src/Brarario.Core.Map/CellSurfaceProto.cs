using Brarario.Core.Prototypes;

namespace Brarario.Core.Map {
  /// <summary>
  /// Small decoration drawn on the terrain (grass blades, pebbles).
  /// </summary>
  public class TerrainDetailProto : Proto {
    public TerrainDetailProto(ID id) : base(id) { }
  }

  /// <summary>
  /// What covers the top of a map cell, with the details drawn on it.
  /// </summary>
  public class CellSurfaceProto : Proto {
    public readonly Option<TerrainDetailProto> Detail;

    public CellSurfaceProto(ID id, Option<TerrainDetailProto> detail) : base(id) {
      Detail = detail;
    }
  }
}
