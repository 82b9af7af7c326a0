/*
 * Registers the three base products, Dirt, Rock and IronOre, which TerrainMaterialsData later
 * looks up by id.
 */
using Brarario.Core.Products;
using Brarario.Core.Prototypes;

namespace Brarario.Base {
  public class ProductsData : IProductsData {
    public void RegisterData(ProtoRegistrator registrator) {
      registrator.PrototypesDb.Add(new ProductProto(Ids.Products.Dirt));
      registrator.PrototypesDb.Add(new ProductProto(Ids.Products.Rock));
      registrator.PrototypesDb.Add(new ProductProto(Ids.Products.IronOre));
    }
  }
}
