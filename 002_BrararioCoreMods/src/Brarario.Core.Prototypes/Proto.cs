using System;

namespace Brarario.Core.Prototypes {
  /// <summary>
  /// A prototype: the immutable definition of a kind of thing (a product, a terrain material),
  /// registered once in <see cref="ProtosDb"/> under its ID.
  /// </summary>
  public abstract class Proto {
    public readonly ID Id;

    protected Proto(ID id) {
      Id = id;
    }

    public override string ToString() => Id.Value;

    public readonly struct ID : IEquatable<ID> {
      public readonly string Value;

      public ID(string value) {
        Value = value;
      }

      public bool Equals(ID other) => Value == other.Value;
      public override bool Equals(object obj) => obj is ID other && Equals(other);
      public override int GetHashCode() => Value?.GetHashCode() ?? 0;
      public override string ToString() => Value;
    }
  }
}
