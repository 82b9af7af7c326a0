/*
 * Two alternative combinations per shortcut; IsDown fires on either, so neither may be null.
 */
namespace Brarario.Unity.InputControl {
    public class KeyBindings {
        public KeyBinding Primary { get; set; }

        public KeyBinding Secondary { get; set; }

        public bool IsDown => Primary.IsDown || Secondary.IsDown;
    }
}
