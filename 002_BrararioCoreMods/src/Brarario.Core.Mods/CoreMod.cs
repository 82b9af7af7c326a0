/*
 * Registers as protos every concrete IProductsData class in this assembly, each once per database
 * through ProtoRegistrator.
 */
using Brarario.Core.Prototypes;

namespace Brarario.Core.Mods {
  public class CoreMod : DataOnlyMod {
    public override string Name => "Core";
    public override int Version => 1;

    public override void RegisterPrototypes(ProtoRegistrator registrator) {
      registrator.RegisterAllProducts(typeof(CoreMod).Assembly);
    }
  }
}
