using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarario.Unity.UiFramework.Components {
    public class CustomInputField : InputField {
        public bool Focused;
        public bool Deactivated;

        /// <summary>
        /// Until EnableSelectionOnFocus is called, every override below passes straight through to
        /// the plain InputField behaviour.
        /// </summary>
        private bool m_isDisabled = true;

        /// <summary>
        /// Focused is picked up in the next LateUpdate, after the base has finished activating, so
        /// the end-of-text move is not overridden.
        /// </summary>
        public void ActivateInputField() {
            Focused = true;
            base.ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData) {
            if (m_isDisabled) {
                base.OnDeselect(eventData);
                return;
            }
            // Marks that the next pointer click must move the caret to the end.
            Deactivated = true;
            base.DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public override void OnPointerClick(PointerEventData eventData) {
            if (m_isDisabled) {
                base.OnPointerClick(eventData);
                return;
            }
            if (Deactivated) {
                // Since unity doesnt clear the deactivated state of text moves text to end if 'Focused'.
                // So we need to also set this one in the event that it was deactivated.
                MoveTextEnd(true);
                Deactivated = false;
            }
            base.OnPointerClick(eventData);
        }

        protected override void LateUpdate() {
            if (m_isDisabled) {
                base.LateUpdate();
                return;
            }
            base.LateUpdate();
            if (Focused) {
                // When selection is activated by pressing tab key we need to set text move to end
                // so that text is scrolled to show the end.
                MoveTextEnd(true);
                Focused = false;
            }
        }
        internal void EnableSelectionOnFocus(){
            m_isDisabled = false;
        }
    }
}
