/*
 * An empty marker for settings objects, such as the terrain generator's, passed to StartNewGame.
 */
namespace Brarario.Core {
  public interface IConfig { }
}
