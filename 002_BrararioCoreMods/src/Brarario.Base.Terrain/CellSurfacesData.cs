/*
 * Registers the Grass cell surface with the GrassBlades detail fetched by GetOrThrow, so
 * TerrainDetailsData must run first.
 */
using Brarario.Core.Map;
using Brarario.Core.Prototypes;

namespace Brarario.Base.Terrain {
  /// <summary>
  /// Needs the terrain details registered first.
  /// </summary>
  public class CellSurfacesData : IModData {
    public void RegisterData(ProtoRegistrator registrator) {
      var db = registrator.PrototypesDb;
      db.Add(new CellSurfaceProto(Ids.CellSurfaces.Grass, db.GetOrThrow<TerrainDetailProto>(Ids.TerrainDetails.GrassBlades)));
    }
  }
}
