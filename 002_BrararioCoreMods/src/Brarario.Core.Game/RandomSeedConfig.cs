namespace Brarario.Core.Game {
  public class RandomSeedConfig : IConfig {
    public string Seed { get; set; }

    public RandomSeedConfig() { }

    public RandomSeedConfig(string seed) {
      Seed = seed;
    }
  }

  /// <summary>
  /// The game's random source, the same for the same seed on every machine (string.GetHashCode
  /// differs between runs, so the seed is hashed here).
  /// </summary>
  public class RandomProvider {
    public readonly System.Random Random;

    public RandomProvider(RandomSeedConfig config) {
      int hash = unchecked((int)2166136261);
      foreach (char c in config.Seed) {
        hash = unchecked((hash ^ c) * 16777619);
      }
      Random = new System.Random(hash);
    }
  }
}
