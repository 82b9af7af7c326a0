// Stand-in for Unity's QualitySettings: the quality levels of a new Unity project; the level is kept.
namespace UnityEngine {
  public static class QualitySettings {
    private static int s_level = 3;

    public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

    public static int GetQualityLevel() => s_level;

    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_level = index;
  }
}
