/*
 * Sets up an edit-mode sandbox for trying out one terrain resource generator on its own. Awake
 * builds a prototype database from the core and base assemblies, a flat square island map and a
 * tick-count-seeded random source, then attaches an EditedObjectMb and a
 * TerrainResourceVisualizerMb to the same GameObject. Ticking CreateNewGenerator in the inspector
 * makes the next Update build a generator with fixed parameters, pass it to the editor component
 * and draw its preview. Every later edit event redraws the preview against the same map. Update
 * relies on the state that Awake creates.
 */
using System;
using Brarario.Base;
using Brarario.Base.Terrain;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Map;
using Brarario.Core.Mods;
using Brarario.Core.Prototypes;
using Brarario.Core.Products;
using Brarario.Core.Terrain.Generation;
using Brarario.Core.Terrain.Generation.Generators;
using Brarario.Core.Utils;
using Brarario.Localization;
using Brarario.Random.Noise;
using Brarario.Unity.Utils;
using UnityEngine;

namespace Brarario.Unity.MapEditor {
    [ExecuteInEditMode]
    public class TerrainResourceStandAloneVisualizerMb : MonoBehaviour {
        public enum NewGenType {
            LineBlobTerrainResourceGenerator,
            TreesResourceGenerator,
        }

        public bool CreateNewGenerator;
        public NewGenType NewGeneratorType = NewGenType.LineBlobTerrainResourceGenerator;

        private TerrainResourceVisualizerMb m_resourceEditor;
        private ProtosDb m_protosDb;
        private IslandMapDifficultyConfig m_islandMapConfig;
        private IslandMap m_islandMap;
        private EditedObjectMb m_editorMb;
        private IRandom m_random;

        private void Awake() {
            LocalizationManager.IgnoreDuplicates();
            // The visualizer builds its own preview mesh and child object on its first draw, so
            // adding it here only creates the component.
            m_resourceEditor = gameObject.AddComponent<TerrainResourceVisualizerMb>();
            m_islandMapConfig = new IslandMapDifficultyConfig();
            // The tick count seeds the generator, so each session gets a different sequence.
            m_random = new XorRsr128PlusGenerator(
                RandomGeneratorType.XorRsr128Plus,
                (ulong)Environment.TickCount,
                0);
            m_random.Jump();

            m_protosDb = new ProtosDb(new FakeMod());
            // All registrations below happen before the cast call locks and initializes the
            // prototypes; createGenerator later looks up a terrain material by id in this
            // database.
            var registrator = new ProtoRegistrator(m_protosDb, ImmutableArray.Create<IConfig>(GameDifficultyConfig.Normal()));
            registrator.RegisterAllProducts(typeof(CoreMod).Assembly);
            registrator.RegisterAllProducts(typeof(BaseMod).Assembly);
            registrator.RegisterData<TerrainDetailsData>();
            registrator.RegisterData<TerrainMaterialsData>();
            registrator.RegisterData<CellSurfacesData>();
            ((IProtosDbFriend)m_protosDb).LockAndInitializeProtos();

            // A flat map with default ground height and a grass surface, so the preview shows only
            // what the resource generator adds.
            var mapGen = new SquareMapGenerator(new SquareMapGeneratorConfig {
                    GroundHeight = default,
                    SurfaceProtoId = Ids.CellSurfaces.Grass,
                },
                m_protosDb);
            // EnumerateToTheEnd drives the time-sliced generation to completion right here, before
            // GetMapAndClear takes the map.
            mapGen.GenerateIslandMapTimeSliced().EnumerateToTheEnd();
            m_islandMap = mapGen.GetMapAndClear();

            m_editorMb = gameObject.AddComponent<EditedObjectMb>();
            // Editing the generator through the editor component raises this event, which redraws
            // the preview.
            m_editorMb.OnObjectEdited += resourceEdited;
        }

        private void Update() {
            if (CreateNewGenerator) {
                // The flag works as an inspector button: it is reset at once, so each tick creates
                // a single generator.
                CreateNewGenerator = false;
                m_editorMb.Clear();
                var genMaybe = createGenerator();
                // If the selected type yields None, the old generator is still cleared but nothing
                // new is shown.
                if (genMaybe.HasValue) {
                    m_editorMb.Initialize(genMaybe.Value, m_protosDb, m_random);
                    m_resourceEditor.ShowOrRefreshVisualization(genMaybe.Value, m_islandMap);
                }
            }
        }

        private void resourceEdited(object obj) {
            // The edited object is cast straight to ITerrainResourceGenerator, matching what
            // Update passed to Initialize.
            m_resourceEditor.ShowOrRefreshVisualization((ITerrainResourceGenerator)obj, m_islandMap);
        }

        /// <summary>
        /// Only the line-blob case returns a generator; any other value leaves the switch, logs an
        /// error and yields None.
        /// </summary>
        private Option<ITerrainResourceGenerator> createGenerator() {
            switch (NewGeneratorType) {
                case NewGenType.LineBlobTerrainResourceGenerator:
                    // Fixed test parameters: a blob along the line from tile (-32, 21) to (-27,
                    // 69) using the terrain material with id IronOre_Terrain, which GetOrThrow
                    // throws on if it is not registered.
                    return new LineBlobTerrainResourceGenerator(
                        new Tile2i(-32, 21),
                        new Tile2i(-27, 69),
                        m_protosDb.GetOrThrow<TerrainMaterialProto>(new Proto.ID("IronOre_Terrain")),
                        new RelTile1i(20),
                        new RelTile1i(10),
                        new SimplexNoise2dParams(Fix32.Zero, (Fix32)10, (Fix32)110),
                        new SimplexNoise2dSeed(Fix32.FromRaw(198), Fix32.FromRaw(852)),
                        new ThicknessTilesI(10),
                        0,
                        default(Percent),
                        LineTransitionFn.Noise,
                        default(Percent),
                        new ThicknessTilesI(2),
                        -20.Percent(),
                        new NoiseTurbulenceParams(4, Percent.FromRaw(192000), Percent.FromRaw(50000)),
                        new SteppedNoiseParams(Fix32.Zero, Fix32.Zero),
                        true,
                        true,
                        false,
                        false,
                        false,
                        default(Fix32),
                        default(Fix32),
                        default(Option<TerrainMaterialProto>),
                        default(SimplexNoise2dParams),
                        false,
                        default(SimplexNoise2dParams),
                        default(ThicknessTilesF),
                        default(ThicknessTilesF));
                case NewGenType.TreesResourceGenerator:
                    break;
            }
            Debug.LogError($"Unhandled {nameof(ITerrainResourceGenerator)} enum type '{NewGeneratorType}'");
            return Option<ITerrainResourceGenerator>.None;
        }

        /// <summary>
        /// A mod with no prototypes of its own, used only as the owner passed to the ProtosDb
        /// constructor.
        /// </summary>
        private class FakeMod : DataOnlyMod {
            public override string Name { get { return "Fake"; } }
            public override int Version { get { return 0; } }

            public override void RegisterPrototypes(ProtoRegistrator registrator) { }
        }
    }
}
