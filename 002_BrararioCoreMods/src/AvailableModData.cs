/*
 * Immutable record pairing a mod's name and runtime Type with an optional assets path, all set
 * once in the constructor.
 */
using Brarario;
using System;

namespace Brarario.Core.Mods {
  public readonly struct AvailableModData {
    public readonly string Name;
    public readonly Type ModType;
    public readonly Option<string> AssetsPath;

    public AvailableModData(string name, Type modType, Option<string> assetsPath) {
      ModType = modType;
      AssetsPath = assetsPath;
      Name = name;
    }
  }
}
