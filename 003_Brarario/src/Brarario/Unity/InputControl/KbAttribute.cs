using System;
using Brarario.Localization;
using UnityEngine;

namespace Brarario.Unity.InputControl {
    /// <summary>
    /// Marks a shortcut of ShortcutsMap with its category, its Tr key and its default keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class KbAttribute : Attribute {
        public readonly KeyCode[] DefaultPrimary;
        public readonly KeyCode[] DefaultSecondary;
        private readonly string m_titleId;

        public KbAttribute(KbCategory category, string titleId, KeyCode[] primary, KeyCode[] secondary = null) {
            Category = category;
            m_titleId = titleId;
            DefaultPrimary = primary;
            DefaultSecondary = secondary ?? Array.Empty<KeyCode>();
        }

        public KbCategory Category { get; }

        public LocStr Title => m_titleId.TrKey();

        /// <summary>
        /// The Tr key of the tooltip, if there is one.
        /// </summary>
        public string TooltipId { get; set; }

        public LocStrFormatted? Tooltip => TooltipId == null ? null : TooltipId.TrKey();

        /// <summary>
        /// Sharing keys with shortcuts of other categories is no conflict.
        /// </summary>
        public bool IgnoreConflicts { get; set; }

        public bool IsPrimaryReadonly { get; set; }
    }
}
