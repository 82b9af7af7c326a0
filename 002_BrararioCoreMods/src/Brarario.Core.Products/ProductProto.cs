/*
 * The prototype of a product, known only by its ID, such as the product that mining a terrain
 * material yields.
 */
using Brarario.Core.Prototypes;

namespace Brarario.Core.Products {
  public class ProductProto : Proto {
    public ProductProto(ID id) : base(id) { }
  }
}
