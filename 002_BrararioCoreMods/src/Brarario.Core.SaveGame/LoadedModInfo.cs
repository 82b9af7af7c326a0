namespace Brarario.Core.SaveGame {
  /// <summary>
  /// A mod as a save file lists it.
  /// </summary>
  public class LoadedModInfo {
    public string Name { get; }
    /// <summary>The mod type's assembly-qualified name.</summary>
    public string TypeStr { get; }
    public int Version { get; }

    public LoadedModInfo(string name, string typeStr, int version) {
      Name = name;
      TypeStr = typeStr;
      Version = version;
    }
  }
}
