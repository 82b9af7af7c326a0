namespace Brarario.Unity.Audio {
  public enum AudioChannel {
    Master,
    Music,
    EffectsGroup,
    UserInterface,
    Weather,
    Machines,
  }
}
