using System;
using System.Collections.Generic;
using System.IO;
using Brarario.Collections;

namespace Brarario.Core.Utils {
  /// <summary>
  /// Reads the changelog shipped as Data/changelog.txt: a line "# VERSION" starts a version and the lines
  /// below it are its notes, newest version first.
  /// </summary>
  public static class ChangelogUtils {
    /// <summary>
    /// Letters that a hotfix appends to the version it fixes, e.g. 0.3.0a.
    /// </summary>
    public static readonly char[] HOTFIX_SUFFIX_LETTERS = "abcdefghijklmnopqrstuvwxyz".ToCharArray();

    private const string VERSION_PREFIX = "# ";

    public static string GetCleanVersionStr(string version) => version.Trim().TrimStart('v');

    /// <summary>
    /// (version, notes) pairs in file order.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, string>> ParseChangelog() {
      string version = null;
      var notes = new Lyst<string>();
      foreach (string line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Data", "changelog.txt"))) {
        if (!line.StartsWith(VERSION_PREFIX)) {
          notes.Add(line);
          continue;
        }
        if (version != null) {
          yield return new KeyValuePair<string, string>(version, notes.JoinStrings("\n").Trim());
        }
        version = line.Substring(VERSION_PREFIX.Length);
        notes.Clear();
      }
      if (version != null) {
        yield return new KeyValuePair<string, string>(version, notes.JoinStrings("\n").Trim());
      }
    }
  }
}
