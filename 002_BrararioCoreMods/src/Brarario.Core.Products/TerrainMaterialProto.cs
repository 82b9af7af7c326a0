using Brarario.Core.Prototypes;

namespace Brarario.Core.Products {
  /// <summary>
  /// A material that terrain is made of; mining it yields <see cref="MinedProduct"/>.
  /// </summary>
  public class TerrainMaterialProto : Proto {
    public readonly ProductProto MinedProduct;

    public TerrainMaterialProto(ID id, ProductProto minedProduct) : base(id) {
      MinedProduct = minedProduct;
    }
  }
}
