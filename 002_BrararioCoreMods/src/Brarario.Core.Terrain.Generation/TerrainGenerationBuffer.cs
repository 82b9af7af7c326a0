using Brarario.Collections;
using Brarario.Core.Map;
using Brarario.Core.Products;

namespace Brarario.Core.Terrain.Generation {
  /// <summary>
  /// The column of material layers of one tile being generated, from the surface down.
  /// </summary>
  public class TerrainGenerationBuffer {
    private readonly Lyst<(TerrainMaterialProto material, Fix32 thickness)> m_layers = new Lyst<(TerrainMaterialProto, Fix32)>();

    public HeightTilesF SurfaceHeight { get; private set; }

    public Option<TerrainMaterialProto> TopMaterial => m_layers.IsEmpty ? Option<TerrainMaterialProto>.None : m_layers.First.material;

    public HeightTilesF LowestMaterialBottomHeight {
      get {
        Fix32 bottom = SurfaceHeight.Value;
        foreach (var layer in m_layers) {
          bottom -= layer.thickness;
        }
        return new HeightTilesF(bottom);
      }
    }

    public void Initialize(HeightTilesF surfaceHeight) {
      SurfaceHeight = surfaceHeight;
    }

    public void Clear() {
      m_layers.Clear();
      SurfaceHeight = HeightTilesF.Zero;
    }

    /// <summary>
    /// Puts a layer whose top lies `depth` below the surface. With raiseSurface the material above
    /// is pushed up by the layer's thickness; otherwise the layer replaces what was there. A column
    /// shorter than `depth` gets the layer right under its bottom.
    /// </summary>
    public void AddLayer(TerrainMaterialProto material, ThicknessTilesF depth, ThicknessTilesF thickness, bool raiseSurface) {
      Fix32 top = depth.Value;
      Fix32 cutEnd = raiseSurface ? top : top + thickness.Value;
      var old = m_layers.ToArray();
      m_layers.Clear();
      Fix32 a = Fix32.Zero;
      bool added = false;
      foreach (var layer in old) {
        Fix32 b = a + layer.thickness;
        if (a < top) {
          m_layers.Add((layer.material, (b < top ? b : top) - a));
        }
        if (!added && b >= top) {
          m_layers.Add((material, thickness.Value));
          added = true;
        }
        if (b > cutEnd) {
          m_layers.Add((layer.material, b - (a > cutEnd ? a : cutEnd)));
        }
        a = b;
      }
      if (!added) {
        m_layers.Add((material, thickness.Value));
      }
      if (raiseSurface) {
        SurfaceHeight += thickness;
      }
    }
  }
}
