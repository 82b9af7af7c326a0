namespace Brarario.Unity.Audio {
  /// <summary>
  /// UserInterface, Weather and Machines belong to EffectsGroup; every channel is under Master.
  /// </summary>
  public enum AudioChannel {
    Master,
    Music,
    EffectsGroup,
    UserInterface,
    Weather,
    Machines,
  }
}
