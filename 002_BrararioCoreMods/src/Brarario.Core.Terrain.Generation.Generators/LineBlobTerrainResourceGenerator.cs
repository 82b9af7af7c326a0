using System;
using Brarario.Core.Map;
using Brarario.Core.Products;
using Brarario.Random.Noise;

namespace Brarario.Core.Terrain.Generation.Generators {
  /// <summary>
  /// A deposit of a material laid along the line between two tiles: full thickness within
  /// FullThicknessRadius of the line, thinning to EdgeThickness at Radius, whose edge the noise
  /// moves in and out. The fields are public so that an editor can change them; Initialize with
  /// force applies the change.
  /// </summary>
  public class LineBlobTerrainResourceGenerator : ITerrainResourceGenerator {
    public Tile2i Start;
    public Tile2i End;
    public TerrainMaterialProto Material;
    public RelTile1i Radius;
    public RelTile1i FullThicknessRadius;
    /// <summary>
    /// Tiles added to Radius.
    /// </summary>
    public SimplexNoise2dParams RadiusNoise;
    public SimplexNoise2dSeed Seed;
    public ThicknessTilesI MaxThickness;
    /// <summary>
    /// Tiles between the surface and the deposit's top.
    /// </summary>
    public int Depth;
    public Percent EdgeThickness;
    public LineTransitionFn TransitionFn;
    /// <summary>
    /// How much thicker (or thinner) the deposit is at End than at Start.
    /// </summary>
    public Percent EndThicknessChange;
    /// <summary>
    /// Thinner parts are left out.
    /// </summary>
    public ThicknessTilesI MinThickness;
    /// <summary>
    /// Thickness change where the radius noise is at its amplitude.
    /// </summary>
    public Percent ThicknessNoise;
    public NoiseTurbulenceParams Turbulence;
    public SteppedNoiseParams RadiusSteps;
    /// <summary>
    /// Without it the deposit is cut flat at Start and End.
    /// </summary>
    public bool RoundEnds;
    public bool UseTurbulence;
    /// <summary>
    /// The deposit pushes the terrain above it up instead of replacing terrain.
    /// </summary>
    public bool RaiseSurface;
    public bool OnlyInsideMap;
    /// <summary>
    /// Folds the radius noise into sharp ridges.
    /// </summary>
    public bool RidgedNoise;
    /// <summary>
    /// Tiles of depth added per tile along the line from Start.
    /// </summary>
    public Fix32 DepthChangeAlongLine;
    /// <summary>
    /// Tiles of depth added at the edge, growing from the full-thickness core.
    /// </summary>
    public Fix32 DepthChangeToEdge;
    /// <summary>
    /// A material laid at the surface over the deposit.
    /// </summary>
    public Option<TerrainMaterialProto> CoverMaterial;
    /// <summary>
    /// Tiles added to Depth.
    /// </summary>
    public SimplexNoise2dParams DepthNoise;
    public bool CoverRaisesSurface;
    /// <summary>
    /// Tiles added to CoverThickness.
    /// </summary>
    public SimplexNoise2dParams CoverThicknessNoise;
    public ThicknessTilesF CoverThickness;
    public ThicknessTilesF CoverMinThickness;

    private IslandMap m_map;

    public LineBlobTerrainResourceGenerator(Tile2i start, Tile2i end, TerrainMaterialProto material, RelTile1i radius,
        RelTile1i fullThicknessRadius, SimplexNoise2dParams radiusNoise, SimplexNoise2dSeed seed, ThicknessTilesI maxThickness,
        int depth, Percent edgeThickness, LineTransitionFn transitionFn, Percent endThicknessChange,
        ThicknessTilesI minThickness, Percent thicknessNoise, NoiseTurbulenceParams turbulence, SteppedNoiseParams radiusSteps,
        bool roundEnds, bool useTurbulence, bool raiseSurface, bool onlyInsideMap, bool ridgedNoise,
        Fix32 depthChangeAlongLine, Fix32 depthChangeToEdge, Option<TerrainMaterialProto> coverMaterial,
        SimplexNoise2dParams depthNoise, bool coverRaisesSurface, SimplexNoise2dParams coverThicknessNoise,
        ThicknessTilesF coverThickness, ThicknessTilesF coverMinThickness) {
      Start = start;
      End = end;
      Material = material;
      Radius = radius;
      FullThicknessRadius = fullThicknessRadius;
      RadiusNoise = radiusNoise;
      Seed = seed;
      MaxThickness = maxThickness;
      Depth = depth;
      EdgeThickness = edgeThickness;
      TransitionFn = transitionFn;
      EndThicknessChange = endThicknessChange;
      MinThickness = minThickness;
      ThicknessNoise = thicknessNoise;
      Turbulence = turbulence;
      RadiusSteps = radiusSteps;
      RoundEnds = roundEnds;
      UseTurbulence = useTurbulence;
      RaiseSurface = raiseSurface;
      OnlyInsideMap = onlyInsideMap;
      RidgedNoise = ridgedNoise;
      DepthChangeAlongLine = depthChangeAlongLine;
      DepthChangeToEdge = depthChangeToEdge;
      CoverMaterial = coverMaterial;
      DepthNoise = depthNoise;
      CoverRaisesSurface = coverRaisesSurface;
      CoverThicknessNoise = coverThicknessNoise;
      CoverThickness = coverThickness;
      CoverMinThickness = coverMinThickness;
    }

    public Tile3i Position { get; private set; }

    public RelTile1i MaxRadius { get; private set; }

    public void Initialize(IslandMap map, bool force) {
      if (m_map != null && !force) {
        return;
      }
      m_map = map;
      var center = new Tile2i((Start.X + End.X) >> 1, (Start.Y + End.Y) >> 1);
      int height = map.IsInside(center) ? map.GetGroundHeight(center).Value.ToIntRounded() : 0;
      Position = new Tile3i(center.X, center.Y, height);
      double farthestEnd = Math.Sqrt(Math.Max(center.DistanceSqrTo(Start), center.DistanceSqrTo(End)));
      double maxNoise = RadiusNoise.MeanValue.Abs().ToDouble() + RadiusNoise.Amplitude.Abs().ToDouble() + RadiusSteps.StepSize.Abs().ToDouble();
      MaxRadius = new RelTile1i((int)Math.Ceiling(farthestEnd + Radius.Value + maxNoise));
    }

    public ITerrainResourceChunkGenerator CreateChunkGenerator(Chunk2i chunk) => new ChunkGenerator(this, chunk);

    private void generateResource(Tile2i tile, TerrainGenerationBuffer buffer) {
      if (OnlyInsideMap && !m_map.IsInside(tile)) {
        return;
      }
      double dx = End.X - Start.X;
      double dy = End.Y - Start.Y;
      double lengthSqr = dx * dx + dy * dy;
      double t = lengthSqr == 0 ? 0 : ((tile.X - Start.X) * dx + (tile.Y - Start.Y) * dy) / lengthSqr;
      if (!RoundEnds && (t < 0 || t > 1)) {
        return;
      }
      t = Math.Clamp(t, 0, 1);
      double dist = Math.Sqrt(sqr(tile.X - Start.X - t * dx) + sqr(tile.Y - Start.Y - t * dy));

      Fix32 noise = SimplexNoise2d.Sample(RadiusNoise, Seed, tile.X, tile.Y, UseTurbulence ? Turbulence : default);
      if (RidgedNoise) {
        noise = RadiusNoise.MeanValue + RadiusNoise.Amplitude - (noise - RadiusNoise.MeanValue).Abs() * 2;
      }
      noise = RadiusSteps.Apply(noise);
      double radius = Radius.Value + noise.ToDouble();
      if (dist > radius) {
        return;
      }
      // The noise in [-1, 1].
      double n = RadiusNoise.Amplitude == Fix32.Zero ? 0 : Math.Clamp(((noise - RadiusNoise.MeanValue) / RadiusNoise.Amplitude).ToDouble(), -1, 1);
      double inner = FullThicknessRadius.Value;
      double edgeT = radius <= inner ? 0 : Math.Clamp((dist - inner) / (radius - inner), 0, 1);
      double falloff = TransitionFn switch {
        LineTransitionFn.Smooth => edgeT * edgeT * (3 - 2 * edgeT),
        LineTransitionFn.Noise => Math.Clamp(edgeT + n / 2, 0, 1),
        _ => edgeT,
      };
      double ratio = 1 + (ratioOf(EdgeThickness) - 1) * falloff;
      ratio *= (1 + ratioOf(EndThicknessChange) * t) * (1 + ratioOf(ThicknessNoise) * n);
      double thickness = MaxThickness.Value * ratio;
      if (thickness <= 0 || thickness < MinThickness.Value) {
        return;
      }
      double depth = Depth + DepthChangeAlongLine.ToDouble() * t * Math.Sqrt(lengthSqr) + DepthChangeToEdge.ToDouble() * edgeT
        + SimplexNoise2d.Sample(DepthNoise, Seed, tile.X, tile.Y, default).ToDouble();
      buffer.AddLayer(Material, tiles(Math.Max(0, depth)), tiles(thickness), RaiseSurface);

      if (CoverMaterial.HasValue) {
        Fix32 cover = CoverThickness.Value + SimplexNoise2d.Sample(CoverThicknessNoise, Seed, tile.X, tile.Y, default);
        if (cover > Fix32.Zero && cover >= CoverMinThickness.Value) {
          buffer.AddLayer(CoverMaterial.Value, default, new ThicknessTilesF(cover), CoverRaisesSurface);
        }
      }
    }

    private static double sqr(double x) => x * x;

    private static double ratioOf(Percent p) => p.RawValue / (double)Percent.RAW_100_PERCENT;

    private static ThicknessTilesF tiles(double value) => new ThicknessTilesF(Fix32.FromDouble(value));

    /// <summary>
    /// Skips the tiles of a chunk that lies wholly outside MaxRadius.
    /// </summary>
    private sealed class ChunkGenerator : ITerrainResourceChunkGenerator {
      private readonly LineBlobTerrainResourceGenerator m_generator;
      private readonly bool m_isOutside;

      public ChunkGenerator(LineBlobTerrainResourceGenerator generator, Chunk2i chunk) {
        m_generator = generator;
        var first = chunk.Tile2i;
        var center = generator.Position.Xy;
        var nearest = new Tile2i(Math.Clamp(center.X, first.X, first.X + Chunk2i.SIZE - 1), Math.Clamp(center.Y, first.Y, first.Y + Chunk2i.SIZE - 1));
        long r = generator.MaxRadius.Value;
        m_isOutside = center.DistanceSqrTo(nearest) > r * r;
      }

      public void GenerateResource(Tile2i tile, TerrainGenerationBuffer buffer) {
        if (!m_isOutside) {
          m_generator.generateResource(tile, buffer);
        }
      }
    }
  }
}
