/*
 * Finds, lists and deletes the game's save files under one root folder. FileSystemHelper resolves
 * the Saves directory, and the extension methods build on IFileSystemHelper to form file paths,
 * test whether a file exists and pick the newest save from the sorted list. GetDirPath creates the
 * folder unless told not to. The listing and existence checks pass false so that reading never
 * creates it.
 */
using System;
using System.IO;
using System.Linq;

namespace Brarario.Core {
  public enum FileType {
    SaveGame,
  }

  public readonly struct SaveFileInfo {
    public readonly string FilePath;
    public readonly DateTime WriteTimestamp;

    public SaveFileInfo(string filePath, DateTime writeTimestamp) {
      FilePath = filePath;
      WriteTimestamp = writeTimestamp;
    }

    public string NameNoExtension => Path.GetFileNameWithoutExtension(FilePath);
  }

  public interface IFileSystemHelper {
    string GetDirPath(FileType type, bool createIfMissing = true);

    bool DeleteSaveFile(string nameNoExtension);

    /// <summary>Newest first.</summary>
    SaveFileInfo[] GetAllSavesSorted();
  }

  /// <summary>
  /// The game's files under one root folder (Unity's persistentDataPath), saves in its Saves folder.
  /// </summary>
  public class FileSystemHelper : IFileSystemHelper {
    public const string SAVE_EXTENSION = ".save";
    private readonly string m_rootDir;

    public FileSystemHelper(string rootDir) {
      m_rootDir = rootDir;
    }

    public string GetDirPath(FileType type, bool createIfMissing = true) {
      string path = Path.Combine(m_rootDir, "Saves");
      if (createIfMissing) {
        Directory.CreateDirectory(path);
      }
      return path;
    }

    public bool DeleteSaveFile(string nameNoExtension) {
      // GetFilePath asks GetDirPath to create the folder, so a delete call can create an empty
      // Saves folder.
      string path = this.GetFilePath(nameNoExtension, FileType.SaveGame);
      if (!File.Exists(path)) {
        return false;
      }
      try {
        File.Delete(path);
        return true;
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
        Log.Error($"Failed to delete '{path}': {e.Message}");
        return false;
      }
    }

    public SaveFileInfo[] GetAllSavesSorted() {
      string dir = GetDirPath(FileType.SaveGame, false);
      if (!Directory.Exists(dir)) {
        return Array.Empty<SaveFileInfo>();
      }
      // Only files ending in .save are listed. Sorting by last write time, newest first, puts the
      // most recently written save at index 0, and GetLatestSaveFile relies on that.
      return Directory.GetFiles(dir, "*" + SAVE_EXTENSION)
        .Select(x => new SaveFileInfo(x, File.GetLastWriteTime(x)))
        .OrderByDescending(x => x.WriteTimestamp)
        .ToArray();
    }
  }

  public static class FileSystemHelperExtensions {
    /// <summary>
    /// Every file type gets the .save extension, and the directory is created if it is missing.
    /// </summary>
    public static string GetFilePath(this IFileSystemHelper helper, string name, FileType type) =>
      Path.Combine(helper.GetDirPath(type), name + FileSystemHelper.SAVE_EXTENSION);

    /// <summary>
    /// nameHasExtension: the name already ends with the file type's extension.
    /// </summary>
    public static bool FileExists(this IFileSystemHelper helper, string name, FileType type, bool nameHasExtension) =>
      File.Exists(Path.Combine(helper.GetDirPath(type, false), nameHasExtension ? name : name + FileSystemHelper.SAVE_EXTENSION));

    public static SaveFileInfo? GetLatestSaveFile(this IFileSystemHelper helper) {
      SaveFileInfo[] saves = helper.GetAllSavesSorted();
      // Null when there are no saves, otherwise the first entry of the newest-first array.
      return saves.Length == 0 ? null : saves[0];
    }
  }
}
