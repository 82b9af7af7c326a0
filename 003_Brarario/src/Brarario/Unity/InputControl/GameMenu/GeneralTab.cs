/*
 * Builds the miscellaneous settings tab, where each control writes one value into
 * GlobalPlayerPrefs: the autosave interval dropdown, a tutorial reset button, the mods switch and
 * the error reporting switch. BuildSettingUi creates the controls and stores them in fields, and
 * both the change handlers and RefreshValues use those fields, so BuildSettingUi must run first.
 * RefreshValues works in the other direction and loads the stored preferences back into the
 * controls. Error reporting is stored inverted, as DisableAnonymousErrorLogs.
 */
using System.Linq;
using Brarario.Core.SaveGame;
using Brarario.Unity.InputControl.Messages;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu {
    class GeneralTab : BaseSettingsTab {
        /// <summary>
        /// Passed in through the constructor and used only when the reset button is clicked.
        /// </summary>
        private readonly ITutorialProgressCleaner m_progressCleaner;
        private Dropdwn m_autosaveSetting;
        private Btn m_resetTutorials;
        private SwitchBtn m_modsEnabledToggle;
        private SwitchBtn m_errorReportingToggle;

        internal GeneralTab(ITutorialProgressCleaner progressCleaner) : base("MiscTab")
        {
            m_progressCleaner = progressCleaner;
        }
        protected override void BuildSettingUi() {
            AddSuperTitle(Tr.MiscellaneousSettings_Title);

            AddTitle(Tr.Autosave__Interval);
            // The options keep the order of AUTOSAVE_OPTIONS_MINUTES, so dropdown index i stands
            // for AUTOSAVE_OPTIONS_MINUTES[i]; for example, the third option is index 2 of the
            // array. Both onAutosaveIndexChanged and RefreshValues depend on this one-to-one
            // mapping.
            var autosaveOptions = SaveManager.AUTOSAVE_OPTIONS_MINUTES.AsEnumerable()
                .Select(x => "X Minutes".TrKey().Format(x).Value).ToList();
            m_autosaveSetting = Builder.NewDropdown("Autosave", ControlsContainer).AddOptions(autosaveOptions)
                .OnValueChange(onAutosaveIndexChanged)
                .AppendTo(ControlsContainer, new Vector2(CONTROL_WIDTH,Dropdwn.HEIGHT));

            AddTitle(Tr.TutorialReset__Title);
            m_resetTutorials = CustomButtons.NewBtnGeneral(Builder, "Reset")
                .SetText(Tr.TutorialReset__Action)
                .AddToolTip(Tr.TutorialReset__Tooltip)
                .OnClick(onResetAllTutorialsClicked)
                .AppendTo(ControlsContainer, new Vector2(CONTROL_WIDTH,Dropdwn.HEIGHT));

            AddTitle(Tr.EnableMods__Title);
            m_modsEnabledToggle = Builder.NewSwitchBtn()
                .SetText(Tr.EnableMods__ToggleLabel)
                .SetOnToggleAction(onModsEnabledChanged)
                .AddTooltip(Tr.EnableMods__Tooltip)
                .AppendTo(ControlsContainer, new Vector2(CONTROL_WIDTH,Dropdwn.HEIGHT));

            AddTitle(Tr.ErrorReporting__Title);
            m_errorReportingToggle = Builder.NewSwitchBtn()
                .SetText(Tr.ErrorReporting__ToggleLabel)
                .SetOnToggleAction(onErrorReportingChanged)
                .AddTooltip(Tr.ErrorReporting__Tooltip)
                .AppendTo(ControlsContainer, new Vector2(CONTROL_WIDTH,Dropdwn.HEIGHT));
        }
        void onAutosaveIndexChanged(int newAutosaveIndex)
        {
            // An index outside the array only logs an error, and the stored interval is left
            // unchanged.
            if (newAutosaveIndex < 0 ||
                newAutosaveIndex >= SaveManager.AUTOSAVE_OPTIONS_MINUTES.Length)
            {
                Log.Error($"Wrong autosave index {newAutosaveIndex}");
                return;
            }

            GlobalPlayerPrefs.AutosaveIntervalMins = SaveManager.AUTOSAVE_OPTIONS_MINUTES[newAutosaveIndex];
        }
        void onModsEnabledChanged(bool isEnabled)
        {
            GlobalPlayerPrefs.EnableMods = isEnabled;
            m_modsEnabledToggle.SetIsOn(isEnabled);
        }

        void onErrorReportingChanged(bool isEnabled)
        {
            // The switch shows "enabled" while the preference stores "disabled", so switching on
            // writes false.
            GlobalPlayerPrefs.DisableAnonymousErrorLogs = !isEnabled;
            m_errorReportingToggle.SetIsOn(isEnabled);
        }

        protected override void RefreshValues() {
            // IndexOf returns -1 when the stored minutes match none of the options.
            int curAutosaveIndex = SaveManager.AUTOSAVE_OPTIONS_MINUTES.IndexOf(GlobalPlayerPrefs.AutosaveIntervalMins);
            // If the index is not found lets set the default autosave setting here.
            if (curAutosaveIndex == -1) {
                // Not Found.
                curAutosaveIndex = SaveManager.AUTOSAVE_OPTIONS_DEFAULT_INDEX;
            }
            // The change is not notified, so onAutosaveIndexChanged does not fire. When the
            // default index is used as a fallback, the unmatched stored value therefore stays in
            // GlobalPlayerPrefs until the user picks an option.
            m_autosaveSetting.SetValueWithoutNotify(curAutosaveIndex);
            
            m_modsEnabledToggle.SetIsOn(GlobalPlayerPrefs.EnableMods);
            m_errorReportingToggle.SetIsOn(!GlobalPlayerPrefs.DisableAnonymousErrorLogs);
        }

        void onResetAllTutorialsClicked()
        {
            m_progressCleaner.ResetTutorialProgress();
            m_resetTutorials.SetText(Tr.TutorialReset__ResetDone);
            // Nothing in this class enables the button again, so after one click it stays disabled
            // and keeps showing the done text.
            m_resetTutorials.SetEnabled(false);
        }
    }
}
