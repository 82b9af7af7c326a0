using System.Linq;
using Brarario.Collections.ImmutableCollections;
using UnityEngine;

namespace Brarario.Unity.InputControl {
    /// <summary>
    /// A combination of keys held together.
    /// </summary>
    public class KeyBinding {
        public ImmutableArray<KeyCode> Keys { get; set; } = ImmutableArray<KeyCode>.Empty;

        public KbCategory Category { get; set; }

        public static KeyBinding Empty(KbCategory category) => new KeyBinding { Category = category };

        public bool IsEmpty => Keys.IsEmpty;

        /// <summary>
        /// All keys are held and one of them went down this frame.
        /// </summary>
        public bool IsDown => !IsEmpty && Keys.All(Input.GetKey) && Keys.Any(Input.GetKeyDown);

        public bool AreSame(KeyBinding other) => ToString() == other.ToString();

        public string ToNiceString() => Keys.Select(x => x.ToNiceString()).JoinStrings(" + ");

        public override string ToString() => Keys.JoinStrings("+");
    }
}
