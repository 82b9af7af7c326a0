/*
 * Holds the ids of the base mod's prototypes, grouped by kind. Terrain material ids carry a
 * "_Terrain" suffix, so they differ from the product ids of the same kind, e.g. "Dirt" versus
 * "Dirt_Terrain".
 */
using Brarario.Core.Prototypes;

namespace Brarario.Base {
  public static class Ids {
    public static class Products {
      public static readonly Proto.ID Dirt = new Proto.ID("Dirt");
      public static readonly Proto.ID Rock = new Proto.ID("Rock");
      public static readonly Proto.ID IronOre = new Proto.ID("IronOre");
    }

    public static class TerrainMaterials {
      public static readonly Proto.ID Dirt = new Proto.ID("Dirt_Terrain");
      public static readonly Proto.ID Rock = new Proto.ID("Rock_Terrain");
      public static readonly Proto.ID IronOre = new Proto.ID("IronOre_Terrain");
    }

    public static class TerrainDetails {
      public static readonly Proto.ID GrassBlades = new Proto.ID("GrassBlades");
    }

    public static class CellSurfaces {
      public static readonly Proto.ID Grass = new Proto.ID("Grass");
    }
  }
}
