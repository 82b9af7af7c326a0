namespace Brarario.Core {
  /// <summary>
  /// The time of one update, handed to every view that updates.
  /// </summary>
  public readonly struct GameTime {
    public readonly float DeltaTimeSec;

    public GameTime(float deltaTimeSec) {
      DeltaTimeSec = deltaTimeSec;
    }
  }
}
