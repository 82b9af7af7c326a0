using System;

namespace Brarario {
  /// <summary>
  /// The game's log, written to the console.
  /// </summary>
  public static class Log {
    public static void Info(string message) => Console.WriteLine(message);

    public static void Error(string message) => Console.WriteLine("[Error] " + message);
  }
}
