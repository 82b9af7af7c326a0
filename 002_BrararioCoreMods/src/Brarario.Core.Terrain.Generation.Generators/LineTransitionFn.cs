namespace Brarario.Core.Terrain.Generation.Generators {
  /// <summary>
  /// How a deposit thins from its full-thickness core to its edge.
  /// </summary>
  public enum LineTransitionFn {
    Linear,
    Smooth,
    /// <summary>
    /// Linear, with the transition shifted in or out by the edge noise.
    /// </summary>
    Noise,
  }
}
