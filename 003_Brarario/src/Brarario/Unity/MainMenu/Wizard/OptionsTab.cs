/*
 * Options tab of the new-game wizard: a tutorials switch and one toggle per extra mod, built into
 * a vertical stack that sets the tab's height. The switch writes AreTutorialsEnabled, which
 * GetTutorialsConfig turns into a config. Each mod toggle is stored by mod type so GetSelectedMods
 * can return the types whose toggles are selected.
 */
using System;
using System.Linq;
using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Messages.Goals;
using Brarario.Core.Mods;
using Brarario.Core.Syncers;
using Brarario.Unity.InputControl;
using Brarario.Unity.InputControl.GameMenu;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using UnityEngine;

namespace Brarario.Unity.MainMenu.Wizard
{
    internal class OptionsTab : Tab
    {
        private readonly IMain m_main;
        /// <summary>
        /// Filled in BuildUi, so GetSelectedMods returns an empty array until the UI is built.
        /// </summary>
        private readonly Dict<Type, ModToggle> m_modTogglesMap;
        private SwitchBtn m_enableTutorialsBtn;
        public bool AreTutorialsEnabled;

        public bool AreModsAvailable => m_main.ExtraMods.IsNotEmpty;

        internal OptionsTab(IMain main) : base("OptionsTab", SyncFrequency.EveryFrame)
        {
            this.m_modTogglesMap = new Dict<Type, ModToggle>();
            m_main = main;
        }

        public ImmutableArray<Type> GetSelectedMods()
        {
            return m_modTogglesMap.Where(x => x.Value.IsSelected()).Select(x => x.Key).ToImmutableArray();
        }

        public TutorialsConfig GetTutorialsConfig()
        {
            return TutorialsConfig.CreateConfig(AreTutorialsEnabled);
        }

        protected override void BuildUi()
        {
            var container = this.Builder.NewStackContainer("Container")
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                .SetItemSpacing(10.0f)
                .PutTo(this, Offset.LeftRight(20f) + Offset.TopBottom(10f));

            this.Builder
                .CreateSectionTitleBig(container, Tr.General)
                .AppendTo(container, this.Builder.Style.Panel.LineHeight, Offset.Top(5f));

            // Reset to true each time the UI is built; before that the field holds false, the
            // default for bool.
            AreTutorialsEnabled = true;
            m_enableTutorialsBtn = this.Builder.NewSwitchBtn()
                .SetFontSize(14)
                .SetText(TrCore.Tutorials__Enable)
                .SetOnToggleAction(s =>
                {
                    // The handler keeps the switch's shown state and the field in step with the
                    // new value.
                    m_enableTutorialsBtn.SetIsOn(s);
                    AreTutorialsEnabled = s;
                })
                .SetIsOn(AreTutorialsEnabled)
                .AppendTo(container, 25f);

            this.Builder
                .CreateSectionTitleBig(container, TrCore.ModsToInclude__Title, TrCore.ModsToInclude__Tooltip)
                .AppendTo(container, this.Builder.Style.Panel.LineHeight, Offset.Top(5f));

            foreach (AvailableModData availableMod in m_main.ExtraMods)
            {
                // The toggle's callback does nothing; its state is read later through IsSelected.
                var modToggle = new ModToggle(Builder, () => { });

                // A null mod name shows as an empty label.
                modToggle.SetMod((availableMod.Name ?? ""), ModToggle.State.Installed, true);
                modToggle.AppendTo(container, 25f);
                m_modTogglesMap.Add(availableMod.ModType, modToggle);
            }
            if (m_main.ExtraMods.IsEmpty)
            {
                this.Builder.NewTxt("NoMods").SetText(TrCore.ModsToInclude__NA).SetTextStyle(this.Builder.Style.Global.TextMedium).SetAlignment(TextAnchor.MiddleLeft).AppendTo(container, 20, Offset.Left(10f));
            }
            // The extra 20 covers the 10-unit top and bottom offsets the stack was placed with.
            SetHeight(container.GetDynamicHeight() + 20f);
        }
    }
}
