/*
 * Defines integer and fixed-point coordinate structs for the map: absolute tiles in 2D and 3D,
 * relative offsets, 64-tile chunks and a plain integer vector. Subtracting two Tile2i gives a
 * RelTile2i, and Tile3i converts to a height, a fixed-point corner and its parent chunk.
 */
using System;

namespace Brarario.Core.Map {
  /// <summary>
  /// A tile of the map; X and Y grow along the ground, one unit per tile.
  /// </summary>
  public readonly struct Tile2i : IEquatable<Tile2i> {
    public readonly int X;
    public readonly int Y;

    public Tile2i(int x, int y) {
      X = x;
      Y = y;
    }

    /// <summary>
    /// The squares are taken in long, so a difference of 50000 squares to 2500000000 without
    /// overflowing int; (0, 0) to (3, 4) gives 25.
    /// </summary>
    public long DistanceSqrTo(Tile2i other) {
      long dx = other.X - X;
      long dy = other.Y - Y;
      return dx * dx + dy * dy;
    }

    public static RelTile2i operator -(Tile2i a, Tile2i b) => new RelTile2i(a.X - b.X, a.Y - b.Y);

    public bool Equals(Tile2i other) => X == other.X && Y == other.Y;
    public override bool Equals(object obj) => obj is Tile2i other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(X, Y);
    public override string ToString() => $"({X}, {Y})";
  }

  /// <summary>
  /// A tile with a height (Z), one unit per tile.
  /// </summary>
  public readonly struct Tile3i {
    public readonly int X;
    public readonly int Y;
    public readonly int Z;

    public Tile3i(int x, int y, int z) {
      X = x;
      Y = y;
      Z = z;
    }

    public Tile2i Xy => new Tile2i(X, Y);
    public HeightTilesF Height => new HeightTilesF(Fix32.FromInt(Z));
    public Tile3f CornerTile3f => new Tile3f(Fix32.FromInt(X), Fix32.FromInt(Y), Fix32.FromInt(Z));
    /// <summary>
    /// An arithmetic shift by 6 floors the division by 64, so negative tiles land in the right
    /// chunk: X = -1 gives chunk -1 and X = 64 gives chunk 1.
    /// </summary>
    public Chunk2i ParentChunkCoord => new Chunk2i(X >> Chunk2i.SIZE_BITS, Y >> Chunk2i.SIZE_BITS);

    /// <summary>
    /// Adds the same d to both X and Y, moving diagonally; Z stays.
    /// </summary>
    public Tile3i AddXy(int d) => new Tile3i(X + d, Y + d, Z);
  }

  public readonly struct Tile3f {
    public readonly Fix32 X;
    public readonly Fix32 Y;
    public readonly Fix32 Z;

    public Tile3f(Fix32 x, Fix32 y, Fix32 z) {
      X = x;
      Y = y;
      Z = z;
    }

    public Tile3f AddZ(Fix32 z) => new Tile3f(X, Y, Z + z);
  }

  public readonly struct RelTile1i {
    public readonly int Value;

    public RelTile1i(int value) {
      Value = value;
    }
  }

  public readonly struct RelTile2i {
    public readonly int X;
    public readonly int Y;

    public RelTile2i(int x, int y) {
      X = x;
      Y = y;
    }

    public RelTile2f RelTile2f => new RelTile2f(Fix32.FromInt(X), Fix32.FromInt(Y));
  }

  public readonly struct RelTile2f {
    public readonly Fix32 X;
    public readonly Fix32 Y;

    public RelTile2f(Fix32 x, Fix32 y) {
      X = x;
      Y = y;
    }

    public RelTile3f ExtendZ(Fix32 z) => new RelTile3f(X, Y, z);
  }

  public readonly struct RelTile3f {
    public readonly Fix32 X;
    public readonly Fix32 Y;
    public readonly Fix32 Z;

    public RelTile3f(Fix32 x, Fix32 y, Fix32 z) {
      X = x;
      Y = y;
      Z = z;
    }
  }

  /// <summary>
  /// A square of 64 x 64 tiles; chunk (X, Y) starts at tile (64 X, 64 Y).
  /// </summary>
  public readonly struct Chunk2i {
    /// <summary>
    /// SIZE is 1 &lt;&lt; 6 = 64, and ParentChunkCoord shifts by SIZE_BITS.
    /// </summary>
    public const int SIZE_BITS = 6;
    public const int SIZE = 1 << SIZE_BITS;

    public readonly int X;
    public readonly int Y;

    public Chunk2i(int x, int y) {
      X = x;
      Y = y;
    }

    public Vector2i Vector2i => new Vector2i(X, Y);
    /// <summary>
    /// The chunk's first tile: chunk (2, -1) starts at tile (128, -64).
    /// </summary>
    public Tile2i Tile2i => new Tile2i(X * SIZE, Y * SIZE);

    public Chunk2i AddX(int x) => new Chunk2i(X + x, Y);
    public Chunk2i AddY(int y) => new Chunk2i(X, Y + y);

    /// <summary>
    /// Adds a tile offset within the chunk to the chunk's origin: chunk (1, 0) + (5, 3) is tile
    /// (69, 3). The offset is used as given.
    /// </summary>
    public static Tile2i operator +(Chunk2i chunk, TileInChunk2i tile) => new Tile2i(chunk.X * SIZE + tile.X, chunk.Y * SIZE + tile.Y);
  }

  public readonly struct TileInChunk2i {
    public readonly int X;
    public readonly int Y;

    public TileInChunk2i(int x, int y) {
      X = x;
      Y = y;
    }
  }

  public readonly struct Vector2i {
    public static readonly Vector2i One = new Vector2i(1, 1);

    public readonly int X;
    public readonly int Y;

    public Vector2i(int x, int y) {
      X = x;
      Y = y;
    }

    /// <summary>
    /// For a size, this is its area: (3, 4) gives 12.
    /// </summary>
    public int ProductInt => X * Y;

    public static Vector2i operator +(Vector2i a, Vector2i b) => new Vector2i(a.X + b.X, a.Y + b.Y);
    public static Vector2i operator -(Vector2i a, Vector2i b) => new Vector2i(a.X - b.X, a.Y - b.Y);
  }
}
