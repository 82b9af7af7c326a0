/*
 * Keeps the shortcut map in use: Current loads it lazily, starting from the defaults and
 * overriding the shortcuts found in the file. ApplyChanges writes every shortcut back, and
 * RestoreDefaults deletes the file and swaps in a fresh map.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Brarario.Collections.ImmutableCollections;
using UnityEngine;

namespace Brarario.Unity.InputControl {
    /// <summary>
    /// The shortcuts in use, kept in a file under persistentDataPath: per shortcut, its primary
    /// and secondary keys. A shortcut missing from the file keeps its default.
    /// </summary>
    public static class ShortcutsStorage {
        private const string FILE_NAME = "Shortcuts.json";
        private static ShortcutsMap s_current;
        private static string s_loadedFrom;

        private static string path => Path.Combine(Application.persistentDataPath, FILE_NAME);

        public static ShortcutsMap Current {
            get {
                // A changed persistentDataPath counts as a new file, so the map is reloaded from
                // it and any unsaved edits in the old map are dropped.
                if (s_current == null || s_loadedFrom != path) {
                    s_loadedFrom = path;
                    s_current = load();
                }
                return s_current;
            }
        }

        public static void ApplyChanges() {
            // Every shortcut is written, not only the changed ones; for example, PauseGame becomes
            // an entry PauseGame: [[Space], [Pause]], with the key codes stored as enum numbers.
            var keys = typeof(ShortcutsMap).GetProperties().ToDictionary(p => p.Name, p => {
                var bindings = (KeyBindings)p.GetValue(Current);
                return new[] { bindings.Primary.Keys.ToArray(), bindings.Secondary.Keys.ToArray() };
            });
            // Does nothing if the folder exists; it makes sure WriteAllText has a folder to write
            // into.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, JsonSerializer.Serialize(keys));
        }

        public static void RestoreDefaults() {
            File.Delete(path);
            s_current = new ShortcutsMap();
        }

        private static ShortcutsMap load() {
            var map = new ShortcutsMap();
            if (!File.Exists(path)) {
                return map;
            }
            var keys = JsonSerializer.Deserialize<Dictionary<string, KeyCode[][]>>(File.ReadAllText(path));
            foreach (PropertyInfo property in typeof(ShortcutsMap).GetProperties()) {
                // Entries without a matching property are skipped; a matched entry must hold two
                // arrays, primary first.
                if (keys.TryGetValue(property.Name, out KeyCode[][] stored)) {
                    var bindings = (KeyBindings)property.GetValue(map);
                    bindings.Primary.Keys = stored[0].ToImmutableArray();
                    bindings.Secondary.Keys = stored[1].ToImmutableArray();
                }
            }
            return map;
        }
    }
}
