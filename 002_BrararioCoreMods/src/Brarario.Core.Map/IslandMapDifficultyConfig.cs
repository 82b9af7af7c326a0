using Brarario.Core;

namespace Brarario.Core.Map {
  public class IslandMapDifficultyConfig : IConfig { }
}
