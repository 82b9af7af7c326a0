using Brarario.Core;

namespace Brarario.Core.Game {
  public class GameDifficultyConfig : IConfig { public static GameDifficultyConfig Normal() => new GameDifficultyConfig(); }
}
