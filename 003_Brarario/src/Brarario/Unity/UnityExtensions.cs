namespace Brarario.Unity {
  public static class UnityExtensions {
    /// <summary>
    /// A square size.
    /// </summary>
    public static UnityEngine.Vector2 Vector2(this int size) => new UnityEngine.Vector2(size, size);
  }
}
