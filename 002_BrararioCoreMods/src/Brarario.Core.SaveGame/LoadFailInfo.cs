using Brarario.Localization;

namespace Brarario.Core.SaveGame {
  /// <summary>
  /// Why a save file cannot be loaded.
  /// </summary>
  public class LoadFailInfo {
    public enum Reason {
      Unreadable,
      NewerVersion,
      MissingMods,
    }

    public readonly Reason FailReason;
    /// <summary>The save's format version, for NewerVersion.</summary>
    public readonly int? SaveVersion;
    public readonly LocStrFormatted? Message;

    public LoadFailInfo(Reason reason, int? saveVersion, LocStrFormatted? message) {
      FailReason = reason;
      SaveVersion = saveVersion;
      Message = message;
    }
  }
}
