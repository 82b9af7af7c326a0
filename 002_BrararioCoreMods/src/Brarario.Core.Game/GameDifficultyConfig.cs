/*
 * Holds a game's difficulty values and describes each setting for the UI. Each static
 * DiffSettingInfo is built by info, which also appends a getter to s_values, and IsSameAs compares
 * two configs through that list, so a setting counts there only if it has an info. Static
 * initializers run in textual order, so s_presetTexts and the infos exist before AllPresets is
 * built. Each info reads its normal value from a fresh config, that is, from the property
 * defaults. Name, Description and Explanation look up the preset's texts by Preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Brarario.Localization;

namespace Brarario.Core.Game {
  /// <summary>
  /// The difficulty of a game: one value per setting, in percent of the normal game. The presets in
  /// AllPresets are shared; a wizard edits a clone.
  /// </summary>
  public class GameDifficultyConfig : IConfig {
    /// <summary>
    /// CUSTOM is the Preset of any config not set from a preset, and the key of its texts.
    /// </summary>
    private const string CUSTOM = "Custom";
    /// <summary>
    /// Choices offered for multiplier settings, in percent; 100 is the normal game.
    /// </summary>
    private static readonly int[] PERCENTS = { 50, 75, 100, 125, 150, 200 };
    /// <summary>
    /// Choices for the additive extra settings, in percent, where 0 adds nothing.
    /// </summary>
    private static readonly int[] EXTRAS = { 0, 25, 50, 100 };
    /// <summary>
    /// Filled by info, one getter per setting, in declaration order. It must stay above the info
    /// fields because info adds to it while they are being initialized.
    /// </summary>
    private static readonly List<Func<GameDifficultyConfig, object>> s_values = new List<Func<GameDifficultyConfig, object>>();

    /// <summary>
    /// Keys must match every Preset value used (nameof(Easy), nameof(Normal), nameof(Hard) and
    /// CUSTOM); any other Preset makes Name, Description and Explanation throw
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, LocStr[]> s_presetTexts = new Dictionary<string, LocStr[]> {
      [nameof(Easy)] = texts(nameof(Easy), "Easy", "A relaxed start with plenty of resources.", "Good for learning the game."),
      [nameof(Normal)] = texts(nameof(Normal), "Normal", "The game as it is meant to be played.", "A fair challenge."),
      [nameof(Hard)] = texts(nameof(Hard), "Hard", "Scarce resources and costly upkeep.", "For experienced players."),
      [CUSTOM] = texts(CUSTOM, "Custom", "Settings chosen one by one.", "No preset matches these settings."),
    };

    /// <summary>
    /// Each info gets the setting's id for its text keys, the options, a label function, a getter
    /// and setter, and whether a higher value is easier. For example, FuelConsumption 125 compares
    /// above its normal 100 with higherIsEasier false, so it rates Hard.
    /// </summary>
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> ExtraStartingMaterialInfo = info(nameof(ExtraStartingMaterial),
      "Extra starting materials", "Materials added to the starting stock.", EXTRAS, pct, c => c.ExtraStartingMaterial, (c, v) => c.ExtraStartingMaterial = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> FuelConsumptionDiffInfo = info(nameof(FuelConsumption),
      "Fuel consumption", "Fuel used by vehicles and machines.", PERCENTS, pct, c => c.FuelConsumption, (c, v) => c.FuelConsumption = v, false);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> MaintenanceDiffInfo = info(nameof(Maintenance),
      "Maintenance", "Maintenance that buildings and vehicles need.", PERCENTS, pct, c => c.Maintenance, (c, v) => c.Maintenance = v, false);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> ResourceMiningDiffInfo = info(nameof(ResourceMining),
      "Mining yield", "Resources gained per mined tile.", PERCENTS, pct, c => c.ResourceMining, (c, v) => c.ResourceMining = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> WorldMinesReservesInfo = info(nameof(WorldMinesReserves),
      "World mines reserves", "Reserves of the mines on the world map.", PERCENTS, pct, c => c.WorldMinesReserves, (c, v) => c.WorldMinesReserves = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> PowerSettingInfo = info(nameof(PowerConsumption),
      "Power consumption", "Power used by machines.", PERCENTS, pct, c => c.PowerConsumption, (c, v) => c.PowerConsumption = v, false);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> PowerProductionDiffInfo = info(nameof(PowerProduction),
      "Power production", "Power made by generators.", PERCENTS, pct, c => c.PowerProduction, (c, v) => c.PowerProduction = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> SettlementConsumptionDiffInfo = info(nameof(SettlementConsumption),
      "Settlement consumption", "Food and goods that settlements need.", PERCENTS, pct, c => c.SettlementConsumption, (c, v) => c.SettlementConsumption = v, false);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> UnityProductionDiffInfo = info(nameof(UnityProduction),
      "Unity production", "Unity that settlements produce.", PERCENTS, pct, c => c.UnityProduction, (c, v) => c.UnityProduction = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> RainYieldDiffInfo = info(nameof(RainYield),
      "Rain yield", "Water collected from rain.", PERCENTS, pct, c => c.RainYield, (c, v) => c.RainYield = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> FarmYieldInfo = info(nameof(FarmYield),
      "Farm yield", "Crops harvested by farms.", PERCENTS, pct, c => c.FarmYield, (c, v) => c.FarmYield = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> TreesGrowthInfo = info(nameof(TreesGrowth),
      "Trees growth", "How fast trees grow.", PERCENTS, pct, c => c.TreesGrowth, (c, v) => c.TreesGrowth = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> BaseHealthDiffInfo = info(nameof(BaseHealth),
      "Base health", "Health of the population before any care.", PERCENTS, pct, c => c.BaseHealth, (c, v) => c.BaseHealth = v, true);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> WeatherDifficultyInfo = info(nameof(WeatherSeverity),
      "Weather severity", "How often storms and droughts come.", PERCENTS, pct, c => c.WeatherSeverity, (c, v) => c.WeatherSeverity = v, false);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> ConstructionCostsDiffInfo = info(nameof(ConstructionCosts),
      "Construction costs", "Materials needed to build.", PERCENTS, pct, c => c.ConstructionCosts, (c, v) => c.ConstructionCosts = v, false);
    public static readonly DiffSettingInfo<int, GameDifficultyConfig> ExtraContractsProfitInfo = info(nameof(ExtraContractsProfit),
      "Extra contracts profit", "Profit added to trade contracts.", EXTRAS, pct, c => c.ExtraContractsProfit, (c, v) => c.ExtraContractsProfit = v, true);
    /// <summary>
    /// Bools order false before true, so On is above the normal Off and, with higherIsEasier true,
    /// rates Easy.
    /// </summary>
    public static readonly DiffSettingInfo<bool, GameDifficultyConfig> QuickRepairInfo = info(nameof(QuickRepair),
      "Quick repair", "Broken machines can be repaired at once for a fee.", new[] { false, true }, v => v ? "On" : "Off", c => c.QuickRepair, (c, v) => c.QuickRepair = v, true);

    /// <summary>
    /// Kept in Easy, Normal, Hard order; as an array behind IEnumerable, each enumeration yields
    /// the same three instances.
    /// </summary>
    public static readonly IEnumerable<GameDifficultyConfig> AllPresets = new[] { Easy(), Normal(), Hard() };

    /// <summary>
    /// The preset these values came from, or "Custom".
    /// </summary>
    public string Preset { get; set; } = CUSTOM;
    /// <summary>
    /// ExtraStartingMaterial and ExtraContractsProfit default to 0 and QuickRepair to false, while
    /// every other setting defaults to 100; these defaults are the normal values that info records.
    /// </summary>
    public int ExtraStartingMaterial { get; set; }
    public int FuelConsumption { get; set; } = 100;
    public int Maintenance { get; set; } = 100;
    public int ResourceMining { get; set; } = 100;
    public int WorldMinesReserves { get; set; } = 100;
    public int PowerConsumption { get; set; } = 100;
    public int PowerProduction { get; set; } = 100;
    public int SettlementConsumption { get; set; } = 100;
    public int UnityProduction { get; set; } = 100;
    public int RainYield { get; set; } = 100;
    public int FarmYield { get; set; } = 100;
    public int TreesGrowth { get; set; } = 100;
    public int BaseHealth { get; set; } = 100;
    public int WeatherSeverity { get; set; } = 100;
    public int ConstructionCosts { get; set; } = 100;
    public int ExtraContractsProfit { get; set; }
    public bool QuickRepair { get; set; }

    /// <summary>
    /// These texts are derived from Preset and so are left out of the JSON.
    /// </summary>
    [JsonIgnore] public LocStrFormatted Name => s_presetTexts[Preset][0];
    [JsonIgnore] public LocStrFormatted Description => s_presetTexts[Preset][1];
    [JsonIgnore] public LocStrFormatted Explanation => s_presetTexts[Preset][2];

    /// <summary>
    /// Presets set only the values that differ from the defaults; e.g. Hard leaves ResourceMining
    /// at 100.
    /// </summary>
    public static GameDifficultyConfig Easy() => new GameDifficultyConfig {
      Preset = nameof(Easy), ExtraStartingMaterial = 50, FuelConsumption = 75, Maintenance = 75, WorldMinesReserves = 150,
      SettlementConsumption = 75, FarmYield = 125, ConstructionCosts = 75, ExtraContractsProfit = 25, QuickRepair = true,
    };

    public static GameDifficultyConfig Normal() => new GameDifficultyConfig { Preset = nameof(Normal) };

    public static GameDifficultyConfig Hard() => new GameDifficultyConfig {
      Preset = nameof(Hard), FuelConsumption = 125, Maintenance = 125, WorldMinesReserves = 75, RainYield = 75,
      WeatherSeverity = 150, ConstructionCosts = 125,
    };

    /// <summary>
    /// A memberwise copy is enough because every property is an int, a bool or an immutable string;
    /// the clone keeps the Preset name.
    /// </summary>
    public GameDifficultyConfig Clone() => (GameDifficultyConfig)MemberwiseClone();

    /// <summary>
    /// Whether every setting has the same value; the preset name is not compared.
    /// </summary>
    public bool IsSameAs(GameDifficultyConfig other) => s_values.All(value => Equals(value(this), value(other)));

    /// <summary>
    /// Only the name changes; the values stay, so IsSameAs against a preset can still be true
    /// afterwards.
    /// </summary>
    public void MarkAsCustom() {
      Preset = CUSTOM;
    }

    /// <summary>
    /// Labels 125 as "125%" and 0 as "0%".
    /// </summary>
    private static string pct(int value) => value + "%";

    /// <summary>
    /// Text keys are "GameDifficulty__" + preset with "__Desc" and "__Note" suffixes, and the array
    /// order is the index that Name, Description and Explanation read.
    /// </summary>
    private static LocStr[] texts(string preset, string name, string description, string explanation) => new[] {
      Loc.Str("GameDifficulty__" + preset, name),
      Loc.Str("GameDifficulty__" + preset + "__Desc", description),
      Loc.Str("GameDifficulty__" + preset + "__Note", explanation),
    };

    /// <summary>
    /// The normal value of a setting, from which its ratings are taken, is its value in a new config.
    /// </summary>
    private static DiffSettingInfo<T, GameDifficultyConfig> info<T>(string id, string title, string tooltip, T[] options,
        Func<T, string> label, Func<GameDifficultyConfig, T> get, Action<GameDifficultyConfig, T> set, bool higherIsEasier) {
      // Wrapping get as an object getter lets IsSameAs compare settings of any type with Equals;
      // ints and bools are boxed, and Equals compares the boxed values by value.
      s_values.Add(c => get(c));
      // For example, FuelConsumption gets normal value 100 and ExtraStartingMaterial gets 0, so an
      // extra 25 rates Easy.
      return new DiffSettingInfo<T, GameDifficultyConfig>(Loc.Str("GameDifficulty__" + id, title),
        Loc.Str("GameDifficulty__" + id + "__Tooltip", tooltip), options, label, get, set, get(new GameDifficultyConfig()), higherIsEasier);
    }
  }
}
