/*
 * A game config saying whether tutorials are enabled; save files keep it with the other configs.
 */
namespace Brarario.Core.Messages.Goals {
  public class TutorialsConfig : IConfig {
    public bool AreTutorialsEnabled { get; set; }

    public static TutorialsConfig CreateConfig(bool enabled) => new TutorialsConfig { AreTutorialsEnabled = enabled };
  }
}
