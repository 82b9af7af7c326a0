/*
 * Registers the single GrassBlades terrain detail, which CellSurfacesData later looks up.
 */
using Brarario.Core.Map;
using Brarario.Core.Prototypes;

namespace Brarario.Base.Terrain {
  public class TerrainDetailsData : IModData {
    public void RegisterData(ProtoRegistrator registrator) {
      registrator.PrototypesDb.Add(new TerrainDetailProto(Ids.TerrainDetails.GrassBlades));
    }
  }
}
