/*
 * Turns a terrain resource generator's output into a preview mesh. On each request the generator
 * is initialized against the map, and every tile within its MaxRadius of its position is sampled
 * in parallel, one task per chunk. Each tile with material stores two vertices, one at the surface
 * height and one at the bottom of the lowest material. Neighbouring valid tiles are then joined
 * into an upper and a lower triangle sheet. The preview GameObject, mesh and material are created
 * lazily on the first draw. ResetPosition uses that object, so it needs a draw to have happened
 * first.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Brarario.Collections;
using Brarario.Core.Map;
using Brarario.Core.Terrain.Generation;
using Brarario.Core.Utils;
using UnityEngine;

namespace Brarario.Unity.MapEditor {
    /// <summary>
    /// Helper class that can be used to visualize <see cref="ITerrainResourceGenerator"/>.
    /// </summary>
    public class TerrainResourceVisualizerMb : MonoBehaviour {
        private Stopwatch m_stopwatch;
        /// <summary>
        /// Null until the first draw; recomputeVisualization uses this null check to decide whether
        /// initialize still has to run.
        /// </summary>
        private Mesh m_mesh;
        private GameObject m_previewGo;

        public void ShowOrRefreshVisualization(ITerrainResourceGenerator resourceGenerator, IslandMap map) {
            recomputeVisualization(resourceGenerator, map);
        }

        public void HideVisualization() {
            // Does nothing if no visualization has been built yet.
            m_mesh?.Clear();
        }

        private void initialize() {
            Assert.That(gameObject).IsNotNull();
            m_previewGo = new GameObject("terrain preview");
            m_previewGo.transform.SetParent(gameObject.transform, false);

            var meshFilter = m_previewGo.AddComponent<MeshFilter>();
            m_mesh = new Mesh();
            meshFilter.sharedMesh = m_mesh;
            // 32-bit indices are needed because one chunk already gives 2 * 4096 = 8192 vertices,
            // so eight chunks would reach 65536 and go past the 16-bit limit.
            m_mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;

            var renderer = m_previewGo.AddComponent<MeshRenderer>();
            var mat = new Material(Shader.Find("Brarario/TerrainResViz"));
            mat.SetColor("_Color", new Color(0.75f, 0.75f, 0.75f));

            renderer.sharedMaterial = mat;

            m_stopwatch = new Stopwatch();
        }

        public void ResetPosition(ITerrainResourceGenerator resourceGenerator) {
            // Vertices are placed relative to the generator's position, so moving this object
            // moves the whole preview; the 0.2 Z lift puts it slightly above the ground.
            m_previewGo.transform.position =
                resourceGenerator.Position.CornerTile3f
                    .AddZ(0.2.ToFix32())
                    .ToVector3();
        }

        private void recomputeVisualization(ITerrainResourceGenerator resourceGenerator, IslandMap map) {
            if (m_mesh == null) {
                initialize();
            }

            // Initialize has to run before ResetPosition and CreateChunkGenerator read the
            // generator.
            resourceGenerator.Initialize(map, true);
            ResetPosition(resourceGenerator);

            var centerPos = resourceGenerator.Position;
            int maxRadius = resourceGenerator.MaxRadius.Value;
            // Tiles are kept by comparing squared distance with rSq, so no square root is taken;
            // with a radius of 20, rSq is 400.
            int rSq = maxRadius * maxRadius;

            Chunk2i minChunk = centerPos.AddXy(-maxRadius).ParentChunkCoord;
            Chunk2i maxChunk = centerPos.AddXy(maxRadius).ParentChunkCoord;
            // The +1 makes the chunk range inclusive: if both corners fall in the same chunk, the
            // extent is (1, 1).
            Vector2i extentChunks = maxChunk.Vector2i - minChunk.Vector2i + Vector2i.One;

            var baseCoord = minChunk.Tile2i;
            int chunksCount = extentChunks.ProductInt;
            int verticesStrideX = extentChunks.X * Chunk2i.SIZE;

            // Chunks are laid out row by row with X changing fastest, matching the row-major
            // vertex layout.
            Chunk2i[] chunks = new Chunk2i[chunksCount];
            for (int i = 0; i < extentChunks.Y; i++) {
                int chunksRow = i * extentChunks.X;
                for (int j = 0; j < extentChunks.X; j++) {
                    chunks[chunksRow + j] = minChunk.AddX(j).AddY(i);
                }
            }

            // Two for upper and lower vertices.
            var vertices = new Vector3[2 * chunksCount * 4096];
            // Entries stay false, and their vertices stay at zero, for tiles outside the radius or
            // without material; no triangle uses them.
            var validVertices = new bool[vertices.Length];

            int indicesCount = 4 * chunksCount * 4096;
            var indices = new Lyst<int>(indicesCount);
            // Subtracting the generator's own height keeps the vertex Z values relative to the
            // preview object's position.
            ThicknessTilesF heightOffset = new ThicknessTilesF(-resourceGenerator.Position.Height.Value);
            int volumeTiles = 0;

            m_stopwatch.Restart();

            // Each chunk writes only its own tiles' vertex slots, so the parallel tasks touch
            // disjoint indices; only the shared volume sum needs Interlocked.
            Parallel.ForEach(chunks, chunkCoord => {
                var terrainData = new TerrainGenerationBuffer();
                var chunkGen = resourceGenerator.CreateChunkGenerator(chunkCoord);
                var center = centerPos.Xy;

                for (int y = 0; y < Chunk2i.SIZE; y++) {
                    for (int x = 0; x < Chunk2i.SIZE; x++) {
                        var tile = chunkCoord + new TileInChunk2i(x, y);
                        if (center.DistanceSqrTo(tile) > rSq) {
                            continue;
                        }
                        terrainData.Clear();
                        // The buffer is reset for every tile so one tile's result does not carry
                        // over into the next.
                        terrainData.Initialize(HeightTilesF.Zero);

                        chunkGen.GenerateResource(tile, terrainData);

                        if (terrainData.TopMaterial.IsNone) {
                            continue;
                        }
                        var relTile = tile - baseCoord;
                        HeightTilesF surfaceHeight = terrainData.SurfaceHeight;
                        HeightTilesF lowestMaterialBottomHeight = terrainData.LowestMaterialBottomHeight;

                        // Two slots per tile, row-major from baseCoord: with relTile (3, 1) and
                        // stride 128, index is (128 + 3) * 2 = 262 for the upper vertex and 263
                        // for the lower one.
                        int index = (relTile.Y * verticesStrideX + relTile.X) * 2;
                        validVertices[index] = true;
                        validVertices[index + 1] = true;

                        var relPos = (tile - center).RelTile2f;
                        vertices[index] = (relPos.ExtendZ((surfaceHeight + heightOffset).Value)).ToVector3();
                        vertices[index + 1] = (relPos.ExtendZ((lowestMaterialBottomHeight + heightOffset).Value)).ToVector3();

                        Interlocked.Add(
                            ref volumeTiles,
                            (surfaceHeight - lowestMaterialBottomHeight).RoundedThicknessTilesI.Value);
                    }
                }
            });

            int rowsCount = extentChunks.Y * Chunk2i.SIZE;
            // Both loops start at 1 because each quad joins a tile with the tiles to its left,
            // below and diagonally below-left, which the first row and column lack.
            for (int k = 1; k < rowsCount; k++) {
                int w = k * verticesStrideX;
                for (int i = 1; i < verticesStrideX; i++) {
                    addIndicesFor2dTriangle(2*(w + i));
                }
            }

            m_stopwatch.Stop();
            var ms = m_stopwatch.Elapsed.TotalMilliseconds;
            UnityEngine.Debug.Log(
                $"Mesh created with resource volume {volumeTiles/1000}k tiles " +
                $"in {Math.Round(ms, 3)} ms " +
                $"({Math.Round(ms/chunksCount, 3)} ms per chunk) " +
                $"with {BrararioMath.CeilDiv(vertices.Length, 1000)}k vertices " +
                $"and {BrararioMath.CeilDiv(indices.Count, 1000)} indices.");

            // Clearing first drops the old triangles, so they cannot point at vertices the new
            // array no longer has.
            m_mesh.Clear();
            m_mesh.vertices = vertices;
            m_mesh.triangles = indices.ToArray();
            m_mesh.RecalculateBounds();
            m_mesh.RecalculateNormals();

            void addIndicesFor2dTriangle(int baseIndex) {
                // With stride 128 and baseIndex 2 * (128 + 1) = 258: A = 0 (diagonal), C = 2
                // (previous row) and B = 256 (previous column).
                int indexA = baseIndex - (verticesStrideX + 1) *2;
                int indexC = baseIndex - verticesStrideX * 2;
                int indexB = baseIndex - 2;

                // Each cell can have one upper and lower vertex.
                if (!validVertices[baseIndex]) {
                    return;
                }
                // A quad is only emitted when all four corners hold material, so holes and the
                // circle's edge stay open.
                if (!validVertices[indexA] || !validVertices[indexB] || !validVertices[indexC]) {
                    return;
                }

                // Upper vertices - wind clockwise because mesh coordinate system is left-handed.
                indices.Add(baseIndex, indexA, indexB);
                indices.Add(baseIndex, indexC, indexA);

                // Lower vertices - wind clockwise because mesh coordinate system is left-handed.
                indices.Add(baseIndex + 1, indexB + 1, indexA + 1);
                indices.Add(baseIndex + 1, indexA + 1, indexC + 1);
            }
        }
    }
}
