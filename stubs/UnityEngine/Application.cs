// Stand-in for Unity's Application, Debug, Time and Screen. The host sets persistentDataPath;
// OpenURL and Quit are logged, and quitting is raised for the host to stop.
using System;

namespace UnityEngine {
  public enum LogType {
    Error = 0,
    Assert = 1,
    Warning = 2,
    Log = 3,
    Exception = 4,
  }

  public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static event LogCallback logMessageReceived;

    public static event Action quitting;

    public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;

    /// <summary>
    /// The folder of the player's own files; its Data folder holds the shipped data.
    /// </summary>
    public static string dataPath => AppContext.BaseDirectory;

    /// <summary>
    /// Only logs the URL, unlike Unity, which opens it.
    /// </summary>
    public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

    /// <summary>
    /// Raises quitting but leaves the process running, unlike a Unity player, which quits.
    /// </summary>
    public static void Quit() {
      Debug.Log("Application.Quit");
      quitting?.Invoke();
    }

    internal static void RaiseLog(string message, LogType type) {
      string prefix = type == LogType.Log ? "" : $"[{type}] ";
      Console.WriteLine(prefix + message);
      logMessageReceived?.Invoke(message, "", type);
    }
  }

  public static class Debug {
    public static void Log(object message) => Application.RaiseLog(message?.ToString(), LogType.Log);

    public static void LogWarning(object message) => Application.RaiseLog(message?.ToString(), LogType.Warning);

    public static void LogError(object message) => Application.RaiseLog(message?.ToString(), LogType.Error);

    public static void LogException(Exception exception) => Application.RaiseLog(exception.ToString(), LogType.Exception);
  }

  public static class Time {
    /// <summary>
    /// A fixed one sixtieth of a second, where Unity measures each frame's real time.
    /// </summary>
    public static float deltaTime { get; internal set; } = 1f / 60f;

    public static float time { get; internal set; }

    public static int frameCount { get; internal set; }
  }

  public static class Screen {
    public static int width { get; private set; } = 1920;

    public static int height { get; private set; } = 1080;

    public static void SetResolution(int width, int height, bool fullscreen) {
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }

    public static bool fullScreen { get; set; } = true;
  }
}
