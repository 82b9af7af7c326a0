using System.Linq;
using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.Utils;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu {
    /// <summary>
    /// Settings tab with one dropdown per rendering setting. The engine shows a new screen size or
    /// mode only after the frame, so the dropdowns are read back on the next frame.
    /// </summary>
    internal class VideoTab : BaseSettingsTab {
        private readonly CoroutineHelper m_coroutineHelper;
        private readonly ImmutableArray<RenderingSetting> m_settings;
        private readonly Lyst<Dropdwn> m_dropdowns = new Lyst<Dropdwn>();

        internal VideoTab(CoroutineHelper coroutineHelper, ImmutableArray<RenderingSetting> settings) : base("VideoTab") {
            m_coroutineHelper = coroutineHelper;
            m_settings = settings;
        }

        protected override void BuildSettingUi() {
            foreach (RenderingSetting setting in m_settings) {
                AddTitle(setting.Title);
                m_dropdowns.Add(Builder.NewDropdown(setting.Title.Id, ControlsContainer).AddOptions(setting.Options.ToList())
                    .OnValueChange(i => {
                        setting.Apply(i);
                        m_coroutineHelper.RunNextFrame(RefreshValues);
                    })
                    .AppendTo(ControlsContainer, new Vector2(CONTROL_WIDTH, Dropdwn.HEIGHT)));
            }
        }

        protected override void RefreshValues() {
            for (int i = 0; i < m_settings.Length; i++) {
                m_dropdowns[i].SetValueWithoutNotify(m_settings[i].CurrentIndex);
            }
        }
    }
}
