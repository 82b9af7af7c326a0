/*
 * Holds two map difficulty settings, each described by a DiffSettingInfo with the same offset
 * options and a normal value of 0.
 */
using Brarario.Core.Game;
using Brarario.Localization;

namespace Brarario.Core.Map {
  /// <summary>
  /// How a map is changed for a game, in percent; 0 leaves it as made.
  /// </summary>
  public class IslandMapDifficultyConfig : IConfig {
    private static readonly int[] OPTIONS = { -50, -25, 0, 25, 50, 100 };

    /// <summary>
    /// higherIsEasier is false, so a positive height bias rates Hard and a negative one rates Easy.
    /// </summary>
    public static readonly DiffSettingInfo<int, IslandMapDifficultyConfig> CellHeightsBiasInfo = new DiffSettingInfo<int, IslandMapDifficultyConfig>(
      Loc.Str("IslandMap__CellHeightsBias", "Terrain height"), Loc.Str("IslandMap__CellHeightsBias__Tooltip", "Raises or lowers the terrain; higher ground needs more digging."),
      OPTIONS, signed, c => c.CellHeightsBias, (c, v) => c.CellHeightsBias = v, 0, false);

    /// <summary>
    /// Here higherIsEasier is true, so bigger deposits rate Easy.
    /// </summary>
    public static readonly DiffSettingInfo<int, IslandMapDifficultyConfig> MineableResourceSizeBonusInfo = new DiffSettingInfo<int, IslandMapDifficultyConfig>(
      Loc.Str("IslandMap__MineableResourceSizeBonus", "Resource deposits size"), Loc.Str("IslandMap__MineableResourceSizeBonus__Tooltip", "Makes the map's mineable deposits bigger or smaller."),
      OPTIONS, signed, c => c.MineableResourceSizeBonus, (c, v) => c.MineableResourceSizeBonus = v, 0, true);

    public int CellHeightsBias { get; set; }
    public int MineableResourceSizeBonus { get; set; }

    /// <summary>
    /// Only positive values get a sign added, since negatives already print their minus: 25 gives
    /// "+25%", -25 gives "-25%" and 0 gives "0%".
    /// </summary>
    private static string signed(int value) => (value > 0 ? "+" : "") + value + "%";
  }
}
