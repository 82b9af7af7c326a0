/*
 * Registers three terrain materials, each bound to the product of the same kind fetched with
 * GetOrThrow, so those products must already be in the database.
 */
using Brarario.Core.Products;
using Brarario.Core.Prototypes;

namespace Brarario.Base.Terrain {
  /// <summary>
  /// Needs the products registered first.
  /// </summary>
  public class TerrainMaterialsData : IModData {
    public void RegisterData(ProtoRegistrator registrator) {
      add(registrator.PrototypesDb, Ids.TerrainMaterials.Dirt, Ids.Products.Dirt);
      add(registrator.PrototypesDb, Ids.TerrainMaterials.Rock, Ids.Products.Rock);
      add(registrator.PrototypesDb, Ids.TerrainMaterials.IronOre, Ids.Products.IronOre);
    }

    private static void add(ProtosDb db, Proto.ID id, Proto.ID productId) {
      db.Add(new TerrainMaterialProto(id, db.GetOrThrow<ProductProto>(productId)));
    }
  }
}
