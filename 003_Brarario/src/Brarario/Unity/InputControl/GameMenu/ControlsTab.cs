/*
 * Builds a settings tab that lists every shortcut property marked with KbAttribute, grouped by
 * category, with a primary and a secondary field per property. Each field keeps a pending binding
 * next to the last applied one. The tab recomputes two flags from them, "has changes" and "has
 * issues", and these decide whether Discard is visible and Apply is enabled. Key capture runs
 * through InputUpdate, which polls Unity key state while a field is waiting for input and commits
 * the chord once a held key is released. Apply writes every field back into
 * ShortcutsStorage.Current through reflection and then calls ShortcutsStorage.ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarario.Base;
using Brarario.Collections;
using Brarario.Core;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Components;
using Brarario.Unity.UserInterface.Style;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu {
    internal class ControlsTab : BaseSettingsTab {
        private readonly MainSettingsView m_mainView;

        /// <summary>
        /// Holds the primary and secondary field of every property in build order; apply, discard,
        /// restore, change and conflict checks all iterate it.
        /// </summary>
        private readonly Lyst<KbTextField> m_allFields;
        /// <summary>
        /// At most one field captures input at a time; None means no capture is running and
        /// InputUpdate returns false.
        /// </summary>
        private Option<KbTextField> m_activeBindingInProgress;

        private Btn m_applyBtn;
        private Btn m_restoreBtn;
        private Tooltip m_applyTooltip;
        private Btn m_discardBtn;
        /// <summary>
        /// m_hasIssues is recomputed only by checkConflicts; m_hasChanges by checkForChanges, or
        /// reset to false after apply, discard or restore.
        /// </summary>
        private bool m_hasIssues;
        private bool m_hasChanges;

        /// <summary>
        /// Collects each key seen held during the current capture, in first-press order and without
        /// duplicates; releasing a key does not remove it, so a chord stays whole until commit.
        /// </summary>
        private readonly Lyst<KeyCode> m_currentKeys;

        internal ControlsTab(MainSettingsView mainView) : base(nameof(ControlsTab)) {
            m_allFields = new Lyst<KbTextField>();
            m_currentKeys = new Lyst<KeyCode>();
            m_mainView = mainView;
        }

        protected override void BuildSettingUi() {
            // Pairs each public ShortcutsMap property that carries KbAttribute with its first
            // KbAttribute instance; properties without the attribute get no field.
            var keyAssignments = typeof(ShortcutsMap)
                .GetProperties()
                .Where(x => x.HasAttribute<KbAttribute>())
                .Select(x => Make.Kvp(x, (KbAttribute) x.GetCustomAttributes(typeof(KbAttribute), false).First()))
                .ToArray();
            // Every enum value gets a heading, even a category with no matching property.
            foreach (KbCategory cat in Enum.GetValues(typeof(KbCategory))) {
                if (KbCategoriesData.Translations.TryGetValue(cat, out LocStrFormatted name)) {
                    AddSuperTitle(name.Value);
                } else {
                    // A missing translation falls back to the enum name and is logged; the tab
                    // still builds.
                    AddSuperTitle(cat.ToString());
                    Log.Error($"Failed to find translation for {cat}");
                }
                AddControlsOffset();
                foreach (KeyValuePair<PropertyInfo, KbAttribute> assignment in keyAssignments.Where(x => x.Value.Category == cat)) {
                    KbAttribute data = assignment.Value;
                    PropertyInfo property = assignment.Key;
                    AddTitleSmaller(data.Title, data.Tooltip);
                    // The secondary field is parented to the primary and placed 200 to its left,
                    // so both slots of one property share a row.
                    var primary = new KbTextField(ControlsContainer, this, this.Builder, property, data, true);
                    m_allFields.Add(primary);
                    primary.AppendTo(ControlsContainer, extraSize: new Vector2(180, 28f));
                    var secondary = new KbTextField(primary, this, this.Builder, property, data, false);
                    m_allFields.Add(secondary);
                    secondary.PutToLeftOf(primary, width: 180.0f, offset: Offset.Left(200));
                }
            }
            AddControlsOffset();
            m_restoreBtn =
                this.Builder
                    .NewBtnGeneralBig("Restore")
                    .SetText(Tr.RestoreDefaults)
                    .OnClick(restoreDefaults);
            // All three buttons live on the main view's shared bottom panel, which is why they are
            // hidden and shown together with this tab.
            m_restoreBtn.PutToLeftMiddleOf(m_mainView.BottomPanel,
                m_restoreBtn.GetOptimalSize() + new Vector2(20f, 5f),
                Offset.Left(20f));

            m_applyBtn =
                this.Builder
                    .NewBtnPrimaryBig("Apply")
                    .SetText(Tr.ApplyChanges)
                    .OnClick(onApplyChanges);
            m_applyBtn.PutToRightMiddleOf(m_mainView.BottomPanel,
                m_applyBtn.GetOptimalSize() + new Vector2(20f, 5f),
                Offset.Right(20f));

            m_discardBtn =
                this.Builder
                    .NewBtnGeneralBig("Discard")
                    .SetText(Tr.DiscardChanges)
                    .OnClick(discardChanges);
            // Discard is offset by the Apply width plus 30, so it sits beside Apply; Apply must be
            // built first for GetWidth to be valid.
            m_discardBtn.PutToRightMiddleOf(m_mainView.BottomPanel,
                m_discardBtn.GetOptimalSize() + new Vector2(20f, 5f),
                Offset.Right(30.0f + m_applyBtn.GetWidth()));
            m_applyTooltip = this.Builder.AddTooltipFor(m_applyBtn);
            m_applyTooltip.SetErrorTextStyle();

            m_applyBtn.Hide();
            m_restoreBtn.Hide();
            m_discardBtn.Hide();
            // Discard is not shown directly here; updateButtons decides it from m_hasChanges.
            this.OnShowStart += () => {
                m_applyBtn.Show();
                m_restoreBtn.Show();
                updateButtons();
            };
            this.OnHide += () => {
                m_applyBtn.Hide();
                m_restoreBtn.Hide();
                m_discardBtn.Hide();
            };
            m_applyBtn.SetEnabled(false);
        }

        /// <summary>
        /// Refuses while conflicts exist. Each field copies its pending binding into
        /// OriginalBinding and storage before the storage applies, so a later checkForChanges also
        /// finds no changes.
        /// </summary>
        private void onApplyChanges() {
            if (m_hasIssues) {
                return;
            }
            foreach (KbTextField field in m_allFields) {
                field.ApplyChanges();
            }
            ShortcutsStorage.ApplyChanges();
            m_hasChanges = false;
            updateButtons();
        }

        /// <summary>
        /// Resets pending bindings to the originals; conflicts are recomputed because error marks
        /// were based on the pending set.
        /// </summary>
        private void discardChanges() {
            foreach (KbTextField field in m_allFields) {
                field.DiscardChanges();
            }
            checkConflicts();
            m_hasChanges = false;
            updateButtons();
        }

        /// <summary>
        /// Storage is reset first, because each field then rereads its slot from
        /// ShortcutsStorage.Current and makes it both original and pending.
        /// </summary>
        private void restoreDefaults() {
            ShortcutsStorage.RestoreDefaults();
            foreach (KbTextField field in m_allFields) {
                field.DefaultsRestored();
            }
            checkConflicts();
            m_hasChanges = false;
            updateButtons();
        }

        /// <summary>
        /// Example: one edited field that duplicates another gives changes true and issues true, so
        /// Discard shows, Apply stays disabled and the tooltip shows the message.
        /// </summary>
        private void updateButtons() {
            m_discardBtn.SetVisibility(m_hasChanges);
            m_applyBtn.SetEnabled(m_hasChanges && !m_hasIssues);
            m_applyTooltip.SetText(m_hasIssues? "Cannot apply as there are some issues" : "");
        }

        /// <summary>
        /// Stops at the first field whose pending binding differs from its original.
        /// </summary>
        private void checkForChanges() {
            m_hasChanges = false;
            foreach (KbTextField field in m_allFields) {
                if (!field.Binding.AreSame(field.OriginalBinding)) {
                    m_hasChanges = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Called after a right-click clear; both flags are refreshed before updateButtons reads
        /// them.
        /// </summary>
        private void NotifyKeyCleared() {
            checkForChanges();
            checkConflicts();
            updateButtons();
        }

        /// <summary>
        /// Starting a new capture cancels the previous one, which restores that field's text and
        /// colour, so only one field waits for keys.
        /// </summary>
        private void StartBindingSessionFor(KbTextField field) {
            if (m_activeBindingInProgress.HasValue) {
                m_activeBindingInProgress.Value.CancelBindingSession();
            }
            m_activeBindingInProgress = field;
        }

        public bool InputUpdate() {
            if (m_activeBindingInProgress.IsNone) {
                return false;
            }

            // Escape drops the collected keys and ends the capture with the binding unchanged.
            if (Input.GetKey(KeyCode.Escape)) {
                m_currentKeys.Clear();
                m_activeBindingInProgress.Value.CancelBindingSession();
                m_activeBindingInProgress = Option<KbTextField>.None;
                return true;
            }

            // currentPresses counts keys held now, while m_currentKeys keeps every key seen since
            // the capture began; comparing them detects a release.
            var keyCodes = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().ToArray();
            var currentPresses = 0;
            for (var i = 0; i < keyCodes.Length; i++) {
                if (Input.GetKey(keyCodes[i])) {
                    currentPresses++;
                    if (!m_currentKeys.Contains(keyCodes[i])) {
                        m_currentKeys.Add(keyCodes[i]);
                    }
                }
            }
            m_activeBindingInProgress.Value.PreviewKeys(m_currentKeys);

            // A single mouse button pressed outside the field is a command: left clears the
            // binding and ends capture, right cancels. Inside the field it falls through and can
            // become the binding.
            if (m_currentKeys.Count == 1 && !m_activeBindingInProgress.Value.IsHovered()) {
                if (m_currentKeys.First == KeyCode.Mouse0) {
                    m_currentKeys.Clear();
                    m_activeBindingInProgress.Value.ClearBinding();
                    finishApply();
                    return true;
                }
                if (m_currentKeys.First == KeyCode.Mouse1) {
                    m_currentKeys.Clear();
                    m_activeBindingInProgress.Value.CancelBindingSession();
                    m_activeBindingInProgress = Option<KbTextField>.None;
                    return true;
                }
            }

            // Commits on the first release. Example: press LeftControl, then S, and both are
            // collected and held (2 of 2, no commit); releasing S gives 1 held of 2 collected, so
            // LeftControl + S is assigned.
            if (m_currentKeys.IsNotEmpty && currentPresses < m_currentKeys.Count) {
                KeyBinding keyBinding = new KeyBinding {Keys = m_currentKeys.ToImmutableArrayAndClear()};
                m_activeBindingInProgress.Value.AssignBinding(keyBinding);
                finishApply();
            }

            return true;

            // Ends the session before the checks; conflicts and changes must be current before
            // updateButtons.
            void finishApply() {
                m_activeBindingInProgress = Option<KbTextField>.None;
                checkConflicts();
                checkForChanges();
                updateButtons();
            }
        }

        /// <summary>
        /// Groups non-empty bindings by their string form, so two fields conflict when their
        /// strings match.
        /// </summary>
        private void checkConflicts() {
            m_hasIssues = false;
            var fieldsByBinding = new Dict<string, Lyst<KbTextField>>();
            var mutuallyConflicting = new Lyst<KbTextField>();
            foreach (KbTextField field in m_allFields) {
                // Every field is reset first, so error marks from an earlier run do not linger.
                field.MarkAsOk();
                if (field.Binding.IsEmpty) {
                    continue;
                }

                string key = field.Binding.ToString();
                if (!fieldsByBinding.TryGetValue(key, out Lyst<KbTextField> items)) {
                    items = new Lyst<KbTextField>();
                    fieldsByBinding.Add(key, items);
                }
                items.Add(field);
            }

            foreach (Lyst<KbTextField> items in fieldsByBinding.Values) {
                if (items.Count <= 1) {
                    continue;
                }

                mutuallyConflicting.Clear();
                foreach (KbTextField field in items) {
                    // An IgnoreConflicts field drops out only when no other field in the group
                    // shares its category. The primary and secondary of one property share a
                    // category, so the same keys in both slots still conflict.
                    if (field.Data.IgnoreConflicts) {
                        if (items.All(x => x == field || x.Data.Category != field.Data.Category)) {
                            continue;
                        }
                    }
                    mutuallyConflicting.Add(field);
                }

                if (mutuallyConflicting.Count <= 1) {
                    continue;
                }

                // Remaining fields are tolerated only when each has a different category and every
                // category is mutually exclusive. Example: one field each in two exclusive
                // categories passes; two fields in one category are errors.
                if (mutuallyConflicting.Select(x => x.Data.Category).Distinct().Count() ==
                    mutuallyConflicting.Count &&
                    mutuallyConflicting.All(
                        x => KbCategoriesData.MutuallyExclusiveCategories.Contains(x.Data.Category))) {
                    continue;
                }

                // Every field left in the group is marked and the tab is flagged.
                foreach (KbTextField conflicting in mutuallyConflicting) {
                    m_hasIssues = true;
                    conflicting.MarkAsError();
                }
            }
        }

        /// <summary>
        /// Fields read storage only in their constructor and in DefaultsRestored.
        /// </summary>
        protected override void RefreshValues() {
        }

        /// <summary>
        /// Read-only text field for one slot, primary or secondary, of one property's KeyBindings.
        /// Binding is the pending value and OriginalBinding the last applied one; storage is
        /// written only in ApplyChanges.
        /// </summary>
        private class KbTextField : IUiElement {
            private readonly ControlsTab m_owner;
            private readonly UiBuilder m_builder;
            private readonly TxtField m_field;
            private readonly bool m_isPrimary;
            private readonly PropertyInfo m_property;
            public readonly KbAttribute Data;
            public KeyBinding OriginalBinding { get; private set; }
            public KeyBinding Binding { get; private set; }

            private bool m_isInSelectionMode;
            private bool m_isHovered;

            public GameObject GameObject => m_field.GameObject;
            public RectTransform RectTransform => m_field.RectTransform;

            public KbTextField(IUiElement parent, ControlsTab owner, UiBuilder builder, PropertyInfo property,
                KbAttribute data, bool isPrimary) {
                m_owner = owner;
                m_builder = builder;
                m_property = property;
                Data = data;
                m_isPrimary = isPrimary;
                UiStyle style = builder.Style;
                // The property is read from ShortcutsStorage.Current and cast to KeyBindings;
                // isPrimary picks the slot.
                var bindings = (KeyBindings) property.GetValue(ShortcutsStorage.Current);
                m_field = builder.NewTxtField("TextField", parent)
                    .SetStyle(style.Global.LightTxtFieldStyle)
                    .SetPlaceholderText(Tr.KeybindingEmpty)
                    .OnClick(onClick)
                    .OnRightClick(onRightClick)
                    .SetOnMouseEnterLeaveActions(() => m_isHovered = true, () => m_isHovered = false)
                    .SetBackgroundColor((ColorRgba)0x353535);
                // Typing is disabled; the text is set only by code.
                m_field.SetReadonly();
                OriginalBinding = isPrimary ? bindings.Primary : bindings.Secondary;
                AssignBinding(OriginalBinding);
            }

            public void MarkAsError() {
                m_field.SetBackgroundColor((ColorRgba)0x6A3434);
            }

            public void MarkAsOk() {
                m_field.SetBackgroundColor((ColorRgba)0x353535);
            }

            private void onClick() {
                // Only the primary slot of a read-only shortcut ignores clicks; its secondary
                // stays editable.
                if (m_isPrimary && Data.IsPrimaryReadonly) {
                    return;
                }

                if (m_isInSelectionMode) { 
                    return;
                }
                setSelectionMode(true);
            }

            private void onRightClick() {
                if (m_isPrimary && Data.IsPrimaryReadonly) {
                    return;
                }

                // Right-click clears at once without a capture, and the owner then recomputes its
                // flags.
                ClearBinding();
                m_owner.NotifyKeyCleared();
            }

            public void ClearBinding() {
                // The empty binding keeps the current binding's Category.
                AssignBinding(KeyBinding.Empty(Binding.Category));
            }

            public bool IsHovered() {
                return m_isHovered;
            }

            /// <summary>
            /// Reads the property, changes only this field's slot and sets it back, so the primary
            /// and secondary fields of one property each write their own slot in turn.
            /// </summary>
            public void ApplyChanges() {
                OriginalBinding = Binding;
                var bindings = (KeyBindings) m_property.GetValue(ShortcutsStorage.Current);
                if (m_isPrimary) {
                    bindings.Primary = Binding;
                } else {
                    bindings.Secondary = Binding;
                }
                m_property.SetValue(ShortcutsStorage.Current, bindings);
                setSelectionMode(false);
            }

            public void DiscardChanges() {
                AssignBinding(OriginalBinding);
            }

            /// <summary>
            /// Text colour reflects capturing, pending differs from original, or unchanged. The
            /// read-only primary colour is applied last and overrides them.
            /// </summary>
            private void setSelectionMode(bool selectionMode) {
                m_isInSelectionMode = selectionMode;
                if (m_isInSelectionMode) {
                    m_field.SetTextColor((ColorRgba)0x54B70A);
                }
                else if (!Binding.AreSame(OriginalBinding)) {
                    m_field.SetTextColor((ColorRgba)0xCBB568);
                }
                else {
                    m_field.SetTextColor(m_builder.Style.Global.DefaultPanelTextColor);
                }

                if (m_isPrimary && Data.IsPrimaryReadonly) {
                    m_field.SetTextColor((ColorRgba)0x969696);
                }

                if (m_isInSelectionMode) {
                    m_field.SetText($"{Tr.WaitingForKeyPress} ...");
                    // Registering with the owner cancels any other field's capture.
                    m_owner.StartBindingSessionFor(this);
                }
            }

            /// <summary>
            /// Reassigning the current pending binding replaces the waiting or preview text and
            /// leaves selection mode without changing the binding.
            /// </summary>
            public void CancelBindingSession() {
                AssignBinding(Binding);
            }

            public void PreviewKeys(Lyst<KeyCode> input) {
                // With no keys yet, the waiting text stays.
                if (input.IsEmpty) {
                    return;
                }
                string preview = input.Select(x => x.ToNiceString()).JoinStrings(" + ");
                m_field.SetText(preview +" ...");
            }

            /// <summary>
            /// Storage has already been reset, so original and pending both become the stored
            /// value.
            /// </summary>
            public void DefaultsRestored() {
                var map = (KeyBindings) m_property.GetValue(ShortcutsStorage.Current);
                KeyBinding binding = m_isPrimary ? map.Primary : map.Secondary;
                OriginalBinding = binding;
                AssignBinding(binding);
            }

            /// <summary>
            /// Every assignment leaves selection mode, which recolours the text by comparing the
            /// new binding with the original.
            /// </summary>
            public void AssignBinding(KeyBinding binding) {
                Binding = binding;
                if (binding.IsEmpty) {
                    m_field.SetText(string.Empty);
                }
                else {
                    m_field.SetText(binding.ToNiceString());
                }
                setSelectionMode(false);
            }
        }
    }
}
