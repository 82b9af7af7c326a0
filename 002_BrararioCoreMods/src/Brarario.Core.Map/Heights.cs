namespace Brarario.Core.Map {
  /// <summary>
  /// A height above the map's zero, in tiles.
  /// </summary>
  public readonly struct HeightTilesF {
    public static readonly HeightTilesF Zero = default;

    public readonly Fix32 Value;

    public HeightTilesF(Fix32 value) {
      Value = value;
    }

    public static HeightTilesF operator +(HeightTilesF h, ThicknessTilesF t) => new HeightTilesF(h.Value + t.Value);
    public static HeightTilesF operator -(HeightTilesF h, ThicknessTilesF t) => new HeightTilesF(h.Value - t.Value);
    public static ThicknessTilesF operator -(HeightTilesF a, HeightTilesF b) => new ThicknessTilesF(a.Value - b.Value);
  }

  /// <summary>
  /// A vertical extent (of a layer, or between two heights), in tiles.
  /// </summary>
  public readonly struct ThicknessTilesF {
    public readonly Fix32 Value;

    public ThicknessTilesF(Fix32 value) {
      Value = value;
    }

    public ThicknessTilesI RoundedThicknessTilesI => new ThicknessTilesI(Value.ToIntRounded());
  }

  public readonly struct ThicknessTilesI {
    public readonly int Value;

    public ThicknessTilesI(int value) {
      Value = value;
    }
  }
}
