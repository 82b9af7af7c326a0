/*
 * Holds one KeyBindings per shortcut property; the constructor fills each from its Kb attribute,
 * so a new map has the defaults, and ShortcutsStorage then overwrites the keys it finds in its
 * file.
 */
using System.Reflection;
using UnityEngine;

namespace Brarario.Unity.InputControl {
    /// <summary>
    /// Every shortcut of the game, one KeyBindings property marked with KbAttribute each; a new
    /// map holds the defaults.
    /// </summary>
    public class ShortcutsMap {
        public ShortcutsMap() {
            // GetProperties covers every public property, so each one must carry a Kb attribute;
            // otherwise kb is null and SetValue's argument throws.
            foreach (PropertyInfo property in GetType().GetProperties()) {
                var kb = property.GetCustomAttribute<KbAttribute>();
                property.SetValue(this, new KeyBindings {
                    Primary = new KeyBinding { Keys = kb.DefaultPrimary.ToImmutableArray(), Category = kb.Category },
                    Secondary = new KeyBinding { Keys = kb.DefaultSecondary.ToImmutableArray(), Category = kb.Category },
                });
            }
        }

        [Kb(KbCategory.General, "Kb__OpenGameMenu", new[] { KeyCode.Escape }, IsPrimaryReadonly = true, TooltipId = "Kb__OpenGameMenu__Tooltip")]
        public KeyBindings OpenGameMenu { get; set; }

        [Kb(KbCategory.General, "Kb__TakeScreenshot", new[] { KeyCode.F12 })]
        public KeyBindings TakeScreenshot { get; set; }

        /// <summary>
        /// The only default secondary here; the other shortcuts get an empty one, because
        /// KbAttribute turns a missing array into an empty array.
        /// </summary>
        [Kb(KbCategory.Game, "Kb__PauseGame", new[] { KeyCode.Space }, new[] { KeyCode.Pause })]
        public KeyBindings PauseGame { get; set; }

        [Kb(KbCategory.Game, "Kb__FastCamera", new[] { KeyCode.LeftShift }, IgnoreConflicts = true)]
        public KeyBindings FastCamera { get; set; }

        [Kb(KbCategory.MapEditor, "Kb__ToggleResourceOverlay", new[] { KeyCode.R })]
        public KeyBindings ToggleResourceOverlay { get; set; }
    }
}
