using System;

namespace Brarario.Unity.InputControl.Toolbar {
    /// <summary>
    /// An input controller that's bound to a toolbar row button.
    /// </summary>
    public interface IToolbarItemInputController : IUnityInputController {
        /// <summary>
        /// The controller passes itself, so one handler can serve several controllers.
        /// </summary>
        event Action<IToolbarItemInputController> VisibilityChanged;

        bool IsVisible { get; }

        /// <summary> Whether this controller's shortcuts should be deactivated it the controller is not visible. As of
        /// 27.10 this is mainly to allow us to re-use same shortcut for the new 'Style Applicator' and the classic 'Style
        /// Tool'. As the style applicator uses packets and the style tool uses commands directly, we need to ensure we
        /// only handle one input and the classic style tool doesn't step out of it's bounds in 'applicator mode thus
        /// generating commands for chunks where it doesn't belong. </summary>
        bool DeactivateShortcutsIfNotVisible { get; }
    }
}
