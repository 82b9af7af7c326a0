namespace Brarario.Core.Products {
  /// <summary>
  /// A quantity of a product that can exceed an int, such as a map's whole reserve.
  /// </summary>
  public readonly struct QuantityLarge {
    public readonly long Value;

    public QuantityLarge(long value) {
      Value = value;
    }
  }
}
