/*
 * How often an updater should run; UpdaterBuilder.Build takes it but does not keep it.
 */
namespace Brarario.Core.Syncers {
  public enum SyncFrequency {
    EveryFrame,
    OncePerDayRealTime,
  }
}
