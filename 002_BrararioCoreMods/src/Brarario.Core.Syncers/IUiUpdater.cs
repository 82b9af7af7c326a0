namespace Brarario.Core.Syncers {
  /// <summary>
  /// Pushes observed values into the UI; run by the view that owns it on each of its updates.
  /// </summary>
  public interface IUiUpdater {
    void Update();
  }
}
