/*
 * Tests the terrain resource visualizers and the line blob generator. createVisualizer adds a
 * TerrainResourceStandAloneVisualizerMb, records each log message with its type in m_log, sets
 * CreateNewGenerator through reflection and runs one frame to build the mesh. Other tests check
 * that an edit rebuilds the mesh, that an unhandled generator type only logs, that a line blob
 * puts material only near its line and within MaxRadius, and that TerrainResourceVisualizerMb
 * makes triangles only for 2 x 2 blocks of filled tiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarario;
using Brarario.Base;
using Brarario.Core.Map;
using Brarario.Core.Products;
using Brarario.Core.Prototypes;
using Brarario.Core.Terrain.Generation;
using Brarario.Core.Terrain.Generation.Generators;
using Brarario.Unity.MapEditor;
using Brarario.Unity.Utils;
using UnityEngine;
using Xunit;

namespace BrararioTests.MapEditor {
  public class TerrainResourceVisualizerTests {
    private readonly List<string> m_log = new List<string>();

    private TerrainResourceStandAloneVisualizerMb createVisualizer(out Mesh mesh) {
      StandInHost.Reset();
      // The message type is prefixed, so entries read as "Log: ..." or "Error: ..." as the
      // assertions expect.
      Application.logMessageReceived += (msg, _, type) => m_log.Add(type + ": " + msg);
      var go = new GameObject("viz");
      var viz = go.AddComponent<TerrainResourceStandAloneVisualizerMb>();
      // The field is found by name at run time, so renaming it breaks this line when the test
      // runs, not when it compiles.
      typeof(TerrainResourceStandAloneVisualizerMb).GetField("CreateNewGenerator").SetValue(viz, true);
      StandInHost.RunFrame();
      // The mesh is captured once, and later assertions read this same object, so they see a
      // refresh only if the visualizer rewrites this mesh.
      mesh = go.GetComponentInChildren<MeshFilter>().sharedMesh;
      return viz;
    }

    [Fact]
    public void Ticking_CreateNewGenerator_builds_the_mesh_and_an_edit_refreshes_it() {
      var viz = createVisualizer(out Mesh mesh);
      Assert.True(mesh.triangles.Length > 0);
      Assert.Contains(m_log, x => x.StartsWith("Log: Mesh created with resource volume "));
      int trianglesBefore = mesh.triangles.Length;

      var editor = viz.GetComponent<EditedObjectMb>();
      // A larger radius must produce a second "Mesh created" log and more triangles than before.
      typeof(EditedObjectMb).GetField("PendingEdit").SetValue(editor, "Radius=30");
      StandInHost.RunFrame();
      Assert.Equal(2, m_log.Count(x => x.StartsWith("Log: Mesh created")));
      Assert.True(mesh.triangles.Length > trianglesBefore);
    }

    [Fact]
    public void Unhandled_generator_type_logs_and_leaves_the_mesh() {
      var viz = createVisualizer(out Mesh mesh);
      int[] triangles = mesh.triangles;
      viz.NewGeneratorType = TerrainResourceStandAloneVisualizerMb.NewGenType.TreesResourceGenerator;
      viz.CreateNewGenerator = true;
      StandInHost.RunFrame();
      Assert.Contains("Error: Unhandled ITerrainResourceGenerator enum type 'TreesResourceGenerator'", m_log);
      // The triangles equal the earlier copy, so the failed switch left the mesh untouched.
      Assert.Equal(triangles, mesh.triangles);
    }

    [Fact]
    public void Line_blob_material_lies_only_within_MaxRadius_and_along_its_line() {
      var db = new ProtosDb(new BaseMod());
      var material = db.GetOrThrow<TerrainMaterialProto>(new Proto.ID("IronOre_Terrain"));
      var mapGen = new SquareMapGenerator(new SquareMapGeneratorConfig { SurfaceProtoId = Ids.CellSurfaces.Grass }, db);
      // The island map is generated to the end because Initialize takes the finished map.
      mapGen.GenerateIslandMapTimeSliced().EnumerateToTheEnd();
      // Line (0, 0) - (0, 40), radius 8 with noise of amplitude 4, flat ends.
      var gen = new LineBlobTerrainResourceGenerator(new Tile2i(0, 0), new Tile2i(0, 40), material, new RelTile1i(8), new RelTile1i(4),
        new Brarario.Random.Noise.SimplexNoise2dParams(Fix32.Zero, (Fix32)4, (Fix32)20), default, new ThicknessTilesI(10), 0,
        default, LineTransitionFn.Smooth, default, new ThicknessTilesI(1), default, default, default,
        false, false, false, false, false, default, default, default, default, false, default, default, default);
      gen.Initialize(mapGen.GetMapAndClear(), true);
      // Radius 8 plus noise amplitude 4 lets material reach 12 tiles from the line at x = 0, the
      // bound checked below; the scan covers 20 tiles past MaxRadius on each side and at least 20
      // beyond each end of the line from y = 0 to 40.
      int r = gen.MaxRadius.Value;
      var buffer = new TerrainGenerationBuffer();
      int withMaterial = 0;
      for (int y = -r - 20; y <= r + 60; y++) {
        for (int x = -r - 20; x <= r + 20; x++) {
          var tile = new Tile2i(x, y);
          // The buffer is cleared before each tile and a chunk generator is made from the tile's
          // own chunk, so TopMaterial shows only this tile's result.
          buffer.Clear();
          gen.CreateChunkGenerator(new Tile3i(x, y, 0).ParentChunkCoord).GenerateResource(tile, buffer);
          if (buffer.TopMaterial.IsNone) {
            continue;
          }
          withMaterial++;
          // The squared distance is compared as long, so r * r cannot overflow int.
          Assert.True(gen.Position.Xy.DistanceSqrTo(tile) <= (long)r * r, $"{tile} beyond MaxRadius");
          Assert.True(Math.Abs(x) <= 12 && y >= 0 && y <= 40, $"{tile} off the line");
        }
      }
      // More than 200 filled tiles shows the generator placed material, without which the bounds
      // checks would pass on nothing.
      Assert.True(withMaterial > 200);
    }

    [Fact]
    public void Visualizer_makes_triangles_only_between_tiles_with_material() {
      StandInHost.Reset();
      var go = new GameObject("viz");
      var viz = go.AddComponent<TerrainResourceVisualizerMb>();
      viz.ShowOrRefreshVisualization(new FakeGenerator(), null);
      // Twelve indices are four triangles of three indices each.
      int[] tris = go.GetComponentInChildren<MeshFilter>().sharedMesh.triangles;
      // Only the 2 x 2 block of tiles makes a quad (2 upper and 2 lower triangles); the lone tile
      // and the L of three tiles make none.
      Assert.Equal(12, tris.Length);
    }

    /// <summary>
    /// Acts as both generator and its own chunk generator, adding a layer 2 thick on exactly the
    /// eight listed tiles: a 2 x 2 block, a lone tile and an L of three. Position (5, 5) with
    /// MaxRadius 10 reaches all of them, the farthest being (11, 10) at about 7.8 tiles.
    /// </summary>
    private class FakeGenerator : ITerrainResourceGenerator, ITerrainResourceChunkGenerator {
      private static readonly HashSet<Tile2i> s_tiles = new HashSet<Tile2i> {
        new Tile2i(0, 0), new Tile2i(1, 0), new Tile2i(0, 1), new Tile2i(1, 1),
        new Tile2i(5, 5),
        new Tile2i(10, 10), new Tile2i(11, 10), new Tile2i(10, 11),
      };
      private readonly TerrainMaterialProto m_material = new TerrainMaterialProto(new Proto.ID("Fake"), null);

      public Tile3i Position => new Tile3i(5, 5, 0);
      public RelTile1i MaxRadius => new RelTile1i(10);
      public void Initialize(IslandMap map, bool force) { }
      public ITerrainResourceChunkGenerator CreateChunkGenerator(Chunk2i chunk) => this;

      public void GenerateResource(Tile2i tile, TerrainGenerationBuffer buffer) {
        if (s_tiles.Contains(tile)) {
          buffer.AddLayer(m_material, default, new ThicknessTilesF((Fix32)2), false);
        }
      }
    }
  }
}
