using Brarario.Core.Map;
using UnityEngine;

namespace Brarario.Unity {
  /// <summary>
  /// The game's coordinates have Z up, Unity's have Y up.
  /// </summary>
  public static class CoordsExtensions {
    public static Vector3 ToVector3(this RelTile3f v) => new Vector3(v.X.ToFloat(), v.Z.ToFloat(), v.Y.ToFloat());

    public static Vector3 ToVector3(this Tile3f v) => new Vector3(v.X.ToFloat(), v.Z.ToFloat(), v.Y.ToFloat());
  }
}
