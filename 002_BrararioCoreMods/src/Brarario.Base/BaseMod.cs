/*
 * Declares the Base data mod and registers its prototypes in dependency order: products, terrain
 * details, terrain materials (need products), then cell surfaces (need details).
 */
using Brarario.Base.Terrain;
using Brarario.Core.Mods;
using Brarario.Core.Prototypes;

namespace Brarario.Base {
  public class BaseMod : DataOnlyMod {
    public override string Name => "Base";
    public override int Version => 1;

    public override void RegisterPrototypes(ProtoRegistrator registrator) {
      registrator.RegisterAllProducts(typeof(BaseMod).Assembly);
      registrator.RegisterData<TerrainDetailsData>();
      registrator.RegisterData<TerrainMaterialsData>();
      registrator.RegisterData<CellSurfacesData>();
    }
  }
}
