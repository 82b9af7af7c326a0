/*
 * Gives key codes readable labels for shortcut text.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Brarario.Unity.InputControl {
    public static class KeyCodeExtensions {
        /// <summary>
        /// Alpha5 gives 5 and LeftShift gives Left Shift; F12 stays F12, because the regex inserts
        /// spaces only after a lowercase letter.
        /// </summary>
        public static string ToNiceString(this KeyCode key) => key switch {
            >= KeyCode.Alpha0 and <= KeyCode.Alpha9 => (key - KeyCode.Alpha0).ToString(),
            KeyCode.Escape => "Esc",
            KeyCode.Mouse0 => "Left click",
            KeyCode.Mouse1 => "Right click",
            KeyCode.Mouse2 => "Middle click",
            _ => Regex.Replace(key.ToString(), "(?<=[a-z])(?=[A-Z0-9])", " "),
        };
    }
}
