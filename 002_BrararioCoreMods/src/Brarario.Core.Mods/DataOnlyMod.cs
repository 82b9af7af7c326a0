using Brarario.Core.Prototypes;

namespace Brarario.Core.Mods {
  /// <summary>
  /// A mod that adds only protos.
  /// </summary>
  public abstract class DataOnlyMod {
    public abstract string Name { get; }
    public abstract int Version { get; }

    public abstract void RegisterPrototypes(ProtoRegistrator registrator);
  }
}
