namespace Brarario.Core.Utils {
  public enum RandomGeneratorType {
    XorRsr128Plus,
  }

  public interface IRandom {
    ulong NextUlong();

    /// <summary>
    /// Skips 2^64 values, so generators started from one seed and jumped a different number of
    /// times never overlap.
    /// </summary>
    void Jump();
  }
}
