/*
 * Builds a wizard tab where the player picks a difficulty preset, adjusts individual settings
 * through dropdowns, and enters or randomizes a game seed. BuildUi creates one button per preset
 * and one dropdown per setting. Clicking a preset replaces m_config with a clone, and dropdown
 * changes write straight into m_config. One updater, registered at the end of BuildUi, observes
 * m_config to restyle the preset buttons, refresh the description texts and resync each dropdown's
 * selection and color. GetConfig and GetSeedConfig read the final choice and are meant for after
 * BuildUi has run, since m_config is only set there.
 */
using System;
using System.Linq;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Prototypes;
using Brarario.Core.Syncers;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using UnityEngine;

namespace Brarario.Unity.MainMenu.Wizard {

    internal class DifficultySelectionTab : Tab {
        private readonly System.Random m_random;
        /// <summary>
        /// Working object the setting dropdowns write into; it is always set from a Clone() in
        /// setNewPreset rather than pointing at a preset from AllPresets.
        /// </summary>
        private GameDifficultyConfig m_config;
        private Txt m_difficultyDesc;
        private Txt m_difficultyNote;
        private TxtField m_seedTxt;

        internal DifficultySelectionTab() : base("DifficultySelectionTab") {
            m_random = new System.Random();
        }

        /// <summary>
        /// Must run only after m_difficultyDesc and m_difficultyNote exist, which is why BuildUi
        /// calls it after creating both texts.
        /// </summary>
        private void setNewPreset(GameDifficultyConfig difficulty) {
            m_config = difficulty.Clone();
            m_difficultyDesc.SetText(difficulty.Description);
            m_difficultyNote.SetText(difficulty.Explanation);
        }

        /// <summary>
        /// Hands back the preset instance when m_config's values match one, so picking Easy,
        /// changing a dropdown and changing it back still returns the Easy preset. Otherwise
        /// m_config itself is marked custom and returned, and that same object is what later
        /// dropdown edits would keep changing.
        /// </summary>
        public GameDifficultyConfig GetConfig() {
            foreach (var difficultySelection in GameDifficultyConfig.AllPresets) {
                if (m_config.IsSameAs(difficultySelection)) {
                    return difficultySelection;
                }
            }
            m_config.MarkAsCustom();
            return m_config;
        }

        /// <summary>
        /// The field starts filled by generateSeed, so the fixed fallback string applies only when
        /// the player clears it, matching the "(default)" placeholder.
        /// </summary>
        public RandomSeedConfig GetSeedConfig() {
            var seed = m_seedTxt.GetText();
            return new RandomSeedConfig(seed.IsNotEmpty() ? seed : "BraraRio seed");
        }

        protected override void BuildUi() {
            // All observers for the preset buttons and the dropdowns go into this one builder,
            // which is built and registered once near the end of BuildUi; any Observe added after
            // that point would not be part of it.
            var updaterBuilder = UpdaterBuilder.Start();

            var leftContainer =
                Builder.NewStackContainer("leftContainer")
                    .SetStackingDirection(StackContainer.Direction.TopToBottom)
                    .SetItemSpacing(10)
                    .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                    .PutTo(this, offset: Offset.LeftRight(20) + Offset.TopBottom(10));

            var presetsContainer = Builder.NewStackContainer("leftContainer")
                                        .SetStackingDirection(StackContainer.Direction.LeftToRight)
                                        .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                                        .SetItemSpacing(20);

            foreach (var preset in GameDifficultyConfig.AllPresets) {
                var difficultyBtn =
                    Builder.NewBtn("DifficultyBtn")
                        .SetButtonStyle(Builder.Style.MainMenu.PrimaryMainMenuButton)
                        .SetText(preset.Name)
                        .OnClick(() => setNewPreset(preset));
                // Each preset button is as wide as its text's optimal width plus 20, and the row's
                // total width is read back after the loop.
                difficultyBtn.AppendTo(presetsContainer, difficultyBtn.GetOptimalWidth() + 20);
                // The flag tracks whether m_config equals this preset. The matching preset keeps
                // the primary style while the others get the panel text color, and only the
                // matching preset rewrites the description and note. So if dropdown edits happen
                // to make m_config equal another preset, that preset's button and texts take over.
                updaterBuilder.Observe(() => {
                                  return preset.IsSameAs(m_config);
                              })
                              .Do(isActive => {
                                  difficultyBtn.SetButtonStyle(
                                      isActive
                                          ? Builder.Style.MainMenu.PrimaryMainMenuButton
                                          : Builder.Style.MainMenu.PrimaryMainMenuButton.ExtendText(
                                              Builder.Style.Global.DefaultPanelTextColor));
                                  if (!isActive) {
                                      return;
                                  }
                                  m_difficultyDesc.SetText(preset.Description);
                                  m_difficultyNote.SetText(preset.Explanation);
                              });
            }

            presetsContainer.AppendTo(leftContainer, new Vector2(presetsContainer.GetDynamicWidth(), 35));

            var descContainer =
                Builder.NewPanel("Desc")
                    .SetBackground(ColorRgba.Black.SetA(90))
                    .AppendTo(leftContainer, new Vector2(600, 50));

            // The note sits in the top 24 of the 600x50 panel and the description in the bottom
            // 24, so the two lines stack without overlap.
            m_difficultyNote =
                Builder.NewTxt("DiffDesc")
                    .SetText("")
                    .SetTextStyle(Builder.Style.Global.TextMedium.Extend(fontStyle: FontStyle.Italic))
                    .SetAlignment(TextAnchor.LowerCenter)
                    .PutToTopOf(descContainer, 24);

            m_difficultyDesc =
                Builder.NewTxt("DiffDesc")
                    .SetText("")
                    .SetTextStyle(Builder.Style.Global.Text.Extend(fontStyle: FontStyle.Italic))
                    .SetAlignment(TextAnchor.UpperCenter)
                    .PutToBottomOf(descContainer, 24);

            // Easy is the initial selection; this call has to follow the creation of both texts
            // because setNewPreset writes to them.
            setNewPreset(GameDifficultyConfig.Easy());
            var diffLineContainer =
                Builder.NewPanel("separator")
                    .AppendTo(leftContainer, new Vector2(630, 20));

            Builder.NewIconContainer("left")
                .SetIcon("Assets/Unity/UserInterface/General/HorizontalGradientToLeft48.png")
                .PutToLeftMiddleOf(diffLineContainer, new Vector2(300, 1));

            Builder.NewIconContainer("symbol")
                .SetIcon("Assets/Unity/UserInterface/General/Tradable128.png", true)
                .PutToCenterMiddleOf(diffLineContainer, new Vector2(20, 20));

            Builder.NewIconContainer("right")
                .SetIcon("Assets/Unity/UserInterface/General/HorizontalGradientToRight48.png")
                .PutToRightMiddleOf(diffLineContainer, new Vector2(300, 1));

            // Added with zero height; its real height is set once the three columns are filled.
            var settingsContainer =
                Builder.NewPanel("Prefs")
                    .AppendTo(leftContainer, 0f);

            // Three 230-wide columns at left offsets 40, 310 and 580 leave 40 between them: 40 +
            // 230 = 270, and 310 - 270 = 40.
            var leftColumn =
                Builder.NewStackContainer("leftContainer")
                    .SetStackingDirection(StackContainer.Direction.TopToBottom)
                    .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                    .SetItemSpacing(10)
                    .PutToLeftOf(settingsContainer, 230, Offset.Left(40));

            var middleColumn =
                Builder.NewStackContainer("middleContainer")
                    .SetStackingDirection(StackContainer.Direction.TopToBottom)
                    .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                    .SetItemSpacing(10)
                    .PutToLeftOf(settingsContainer, 230, Offset.Left(310));

            var rightColumn =
                Builder.NewStackContainer("rightContainer")
                    .SetStackingDirection(StackContainer.Direction.TopToBottom)
                    .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                    .SetItemSpacing(10)
                    .PutToLeftOf(settingsContainer, 230, Offset.Left(580));

            // Each column gets six items of equal height (the right one five dropdowns plus the
            // seed field), which the later height calculation depends on.
            addSettingInfo(GameDifficultyConfig.ExtraStartingMaterialInfo, leftColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.FuelConsumptionDiffInfo, leftColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.MaintenanceDiffInfo, leftColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.ResourceMiningDiffInfo, leftColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.WorldMinesReservesInfo, leftColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.PowerSettingInfo, leftColumn, updaterBuilder);

            addSettingInfo(GameDifficultyConfig.PowerProductionDiffInfo, middleColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.SettlementConsumptionDiffInfo, middleColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.UnityProductionDiffInfo, middleColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.RainYieldDiffInfo, middleColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.FarmYieldInfo, middleColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.TreesGrowthInfo, middleColumn, updaterBuilder);

            addSettingInfo(GameDifficultyConfig.BaseHealthDiffInfo, rightColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.WeatherDifficultyInfo, rightColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.ConstructionCostsDiffInfo, rightColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.ExtraContractsProfitInfo, rightColumn, updaterBuilder);
            addSettingInfo(GameDifficultyConfig.QuickRepairInfo, rightColumn, updaterBuilder);
            addSeedSetting(rightColumn);

            AddUpdater(updaterBuilder.Build());
            // Only the left column's height is measured; this is enough because every column holds
            // six items of height 30 + Dropdwn.HEIGHT with the same spacing.
            leftContainer.UpdateItemHeight(settingsContainer, leftColumn.GetDynamicHeight());
            // The extra 20 matches the 10 top and 10 bottom offset given to leftContainer.
            this.SetHeight(leftContainer.GetDynamicHeight() + 20);
        }

        /// <summary>
        /// Easy maps to green, Hard to orange, and Normal or any other rating to the title color.
        /// </summary>
        private ColorRgba ratingToColor(PropDifficultyRating rating) {
            switch (rating) {
                case PropDifficultyRating.Easy:
                    return Builder.Style.Global.GreenForDark;
                case PropDifficultyRating.Hard:
                    return Builder.Style.Global.OrangeText;
                case PropDifficultyRating.Normal:
                default:
                    return Builder.Style.Global.Title.Color;
            }
        }

        private void addTitle(LocStrFormatted title, LocStrFormatted tooltip, Panel parent) {
            var titleTxt = Builder.NewTxt("Title")
                               .SetText(title)
                               .SetAlignment(TextAnchor.MiddleLeft)
                               .SetTextStyle(Builder.Style.Global.TextControls)
                               .EnableRichText()
                               .PutToTopOf(parent, 30);
            // A title gets a tooltip only when the tooltip text is not empty.
            if (tooltip.IsNotEmpty) {
                var tp = Builder.AddTooltipForTitle(titleTxt);
                tp.SetText(tooltip);
            }
        }

        /// <summary>
        /// Each setting is a panel of title height 30 plus the dropdown height, with the title
        /// placed in the top 30 and the dropdown at the bottom.
        /// </summary>
        private void addSettingInfo<T>(DiffSettingInfo<T, GameDifficultyConfig> configInfo, StackContainer parent,
                                       UpdaterBuilder updaterBuilder) {
            var optionContainer = Builder.NewPanel("Option", parent)
                                      .AppendTo(parent, 30f + Dropdwn.HEIGHT);
            addTitle(configInfo.Title, configInfo.Tooltip, optionContainer);

            // Labels are added in Options order, so dropdown index i always refers to
            // configInfo.Options[i], which both handlers below rely on.
            var options = new System.Collections.Generic.List<string>();
            foreach (T value in configInfo.Options) {
                options.Add(configInfo.CreateLabel(value));
            }
            var dropdown = Builder.NewDropdown("Dropdown", optionContainer)
                               .AddOptions(options)
                               .PutToBottomOf(optionContainer, 30, offset: Offset.Left(10) + Offset.Right(20));

            void updateLabelColor(T value) {
                PropDifficultyRating rating = configInfo.GetDifficultyRating(value);
                dropdown.SetLabelTextColor(ratingToColor(rating));
            }

            // A user pick is written into m_config at once and recolors the label by that value's
            // difficulty rating.
            dropdown.OnValueChange(index => {
                T value = configInfo.Options[index];
                configInfo.SetValue(m_config, value);
                updateLabelColor(value);
            });
            // Observing the value in m_config makes the dropdown follow preset clicks, which swap
            // m_config out. SetValueWithoutNotify moves the selection without firing
            // OnValueChange, which would otherwise write the same value back into m_config.
            updaterBuilder.Observe(() => { return configInfo.ValueProvider(m_config); })
                .Do(value => {
                    int index = Array.IndexOf(configInfo.Options, value);
                    // A value outside Options is logged and shown as a bare label, leaving the
                    // dropdown's selected index unchanged.
                    if (index < 0) {
                        Log.Error($"Value {value} is not included in options of {configInfo.Title.Value}");
                        dropdown.Label.SetText(configInfo.CreateLabel(value));
                    }
                    else {
                        dropdown.SetValueWithoutNotify(index);
                    }

                    updateLabelColor(value);
                });
        }

        /// <summary>
        /// Unlike addSettingInfo, the panel gets its title, field and button before it is appended
        /// to the column at the end.
        /// </summary>
        private void addSeedSetting(StackContainer parent) {
            var optionContainer =
                Builder.NewPanel("Option");
            addTitle(Tr.GameSeed, Tr.GameSeed__Tooltip, optionContainer);
            // The right offset of 60 leaves room for the 30-wide randomize button placed 20 from
            // the right edge, which gives a 10 gap: 60 - (20 + 30) = 10.
            m_seedTxt = Builder.NewTxtField("SaveNameInput", optionContainer)
                            .SetStyle(Style.Global.LightTxtFieldStyle)
                            .SetPlaceholderText("(default)")
                            .SetCharLimit(20)
                            .SetBackgroundColor(new ColorRgba(0x353535))
                            .PutToBottomOf(optionContainer, 30, Offset.Left(10) + Offset.Right(60));
            generateSeed();
            Builder.NewBtn("Button")
                .SetButtonStyle(Style.Global.GeneralBtn)
                .SetIcon("Assets/Unity/UserInterface/General/Randomize.svg", 14.Vector2())
                .OnClick(generateSeed)
                .PutToRightBottomOf(optionContainer, 30.Vector2(), offset: Offset.Right(20));
            optionContainer.AppendTo(parent, 30f + Dropdwn.HEIGHT);
        }

        /// <summary>
        /// Picks 12 characters, each drawn from the 36 lowercase letters and digits with the tab's
        /// shared m_random, and puts the result into the seed field.
        /// </summary>
        private void generateSeed() {
            var seed = new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyz0123456789", 12)
                .Select(s => s[m_random.Next(s.Length)]).ToArray());
            m_seedTxt.SetText(seed);
        }
    }

}
