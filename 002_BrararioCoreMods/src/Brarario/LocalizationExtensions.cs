using Brarario.Localization;

namespace Brarario {
  public static class LocalizationExtensions {
    /// <summary>
    /// The translation registered for this key.
    /// </summary>
    public static LocStr TrKey(this string key) => LocalizationManager.GetKey(key);
  }
}
