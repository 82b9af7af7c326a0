namespace Brarario.Core.Syncers {
  /// <summary>
  /// How often a synced value is refreshed. The UI runs its updaters every rendered frame; the
  /// frequency is kept for the simulation side.
  /// </summary>
  public enum SyncFrequency {
    EveryFrame,
    OncePerDayRealTime,
  }
}
