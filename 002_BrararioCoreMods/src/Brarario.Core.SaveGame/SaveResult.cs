/*
 * The outcome of a save: the written path on success, otherwise the error message.
 */
namespace Brarario.Core.SaveGame {
  public readonly struct SaveResult {
    public readonly Option<string> FilePath;
    public readonly Option<string> Error;

    public SaveResult(Option<string> filePath, Option<string> error) {
      FilePath = filePath;
      Error = error;
    }
  }
}
