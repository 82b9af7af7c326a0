/*
 * The three game loop speeds; the default value is Paused.
 */
namespace Brarario.Core.GameLoop {
  public enum GameSpeed { Paused, Normal, Fast }
}
