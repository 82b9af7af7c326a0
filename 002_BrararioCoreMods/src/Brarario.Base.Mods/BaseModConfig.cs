namespace Brarario.Base.Mods {
  /// <summary>
  /// The base mod's options of a new game.
  /// </summary>
  public sealed class BaseModConfig { }
}
