using Brarario.Unity.UiFramework;

namespace Brarario.Unity.InputControl.GameMenu
{
    internal partial class PatchNotesView
    {
        private partial class TitleView
        {
            public void Select()
            {
                // The shown section's button is not clickable until another section is selected.
                m_btn.SetEnabled(false);
                m_selectedIcon.Show();
                m_btn.SetButtonStyle(m_builder.Style.Global.ListMenuBtnSelected);
            }
        }
    }
}
