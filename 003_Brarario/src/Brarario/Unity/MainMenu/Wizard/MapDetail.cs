/*
 * Builds the map detail panel of the main-menu wizard: a clickable map preview with title,
 * difficulty and size overlays, a column of resource amounts, a description, and two dropdowns
 * that edit an IslandMapDifficultyConfig. The constructor lays out all views once and registers an
 * observer per dropdown in the Updater. SetMap then fills the views from a
 * StaticIslandMapPreviewData and copies its difficulty values into the shared m_config. The
 * observers push those values into the dropdowns on the next update, and dropdown changes write
 * back into the same config, which GetConfig exposes. Clicking the preview opens a MapZoomView,
 * driven each frame through RenderUpdate.
 */
using System;
using System.Linq;
using Brarario.Core;
using Brarario.Core.Game;
using Brarario.Core.Map;
using Brarario.Core.Products;
using Brarario.Core.Syncers;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using UnityEngine;
using Brarario.Unity.UserInterface;

namespace Brarario.Unity.MainMenu.Wizard {
    class MapDetail : IUiElement {
        /// <summary>
        /// The panel's own object is its outer stack container, so placing or sizing this element
        /// acts on that container.
        /// </summary>
        public GameObject GameObject { get { return m_container.GameObject; } }
        public RectTransform RectTransform { get { return m_container.RectTransform; } }

        /// <summary>
        /// Holds the dropdown observers built in the constructor; the owner must run it for the
        /// dropdowns to reflect m_config.
        /// </summary>
        public readonly IUiUpdater Updater;
        private readonly StackContainer m_container;
        private readonly IconContainer m_mapImg;
        private readonly Txt m_mapTitle;
        private readonly Txt m_dscTxt;
        private readonly StackContainer m_resourcesContainer;
        /// <summary>
        /// Pools ResourceItem rows so SetMap can reuse them instead of building new views for every
        /// map.
        /// </summary>
        private readonly ViewsCacheHomogeneous<ResourceItem> m_resourcesCache;
        private readonly Txt m_difficultyTitle;
        private readonly Tooltip m_diffTooltip;
        private readonly Txt m_islandSize;
        private readonly MapZoomView m_zoomView;
        private readonly Panel m_titleOverlay;

        /// <summary>
        /// Set by SetMap and passed to the zoom view when the preview is clicked.
        /// </summary>
        private StaticIslandMapPreviewData m_currentMapData;

        /// <summary>
        /// Single live config instance: SetMap overwrites its fields, dropdowns edit it, and
        /// GetConfig returns it.
        /// </summary>
        private readonly IslandMapDifficultyConfig m_config = new IslandMapDifficultyConfig();

        public MapDetail(IUiElement parent, UiBuilder builder) {
            m_resourcesCache = new ViewsCacheHomogeneous<ResourceItem>(() => new ResourceItem(builder));

            var updaterBuilder = UpdaterBuilder.Start();

            m_zoomView = new MapZoomView();
            // The close button only hides the zoom view; it stays built and is reused for the next
            // click.
            m_zoomView.SetOnCloseButtonClickAction(() => {
                m_zoomView.Hide();
            });
            m_zoomView.BuildUi(builder);

            m_container = builder.NewStackContainer("Container", parent)
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                .SetInnerPadding(Offset.Top(10f) + Offset.Left(20f) + Offset.Right(30f))
                .SetItemSpacing(5f);

            int resourceWidth = 110;
            // Usable width is the detail width minus the container's left (20) and right (30)
            // padding and the resource column, halved to give a 2:1 area like the image size
            // MapZoomView uses.
            float imageHeight = (MapSelectionTab.MAP_DETAIL_WIDTH - 20 - 30 - resourceWidth) / 2;
            const int imageMargin = 25;
            // Extra height of two margins leaves a strip above and below the image for the title
            // and size overlays.
            var imageAndResources = builder.NewPanel("MapAndResources").AppendTo(m_container, imageHeight + 2 * imageMargin);
            var imageContainer = builder.NewBtn("Image").DropShadow().OnClick(() => {
                m_zoomView.SetMapAndShow(m_currentMapData);
            }).PutTo(imageAndResources, Offset.Right(resourceWidth));
            // Insetting the image by the margin keeps the top and bottom overlays off the picture
            // itself.
            m_mapImg = builder.NewIconContainer("").PutTo(imageContainer, Offset.TopBottom(imageMargin));
            builder.NewIconContainer("ExpandIcon")
                .SetIcon("Assets/Unity/UserInterface/General/ExpandScreen.svg", ColorRgba.White.SetA(140), true)
                .PutToRightBottomOf(m_mapImg, UnityExtensions.Vector2(24), Offset.BottomRight(10f, 10f));
            m_titleOverlay = builder.NewPanel("Overlay")
                .SetBackground(ColorRgba.Black.SetA(240))
                .PutToTopOf(imageContainer, imageMargin);
            m_mapTitle = builder.NewTxt("Title").SetAlignment(TextAnchor.MiddleLeft)
                .SetTextStyle(builder.Style.Global.TextControls)
                .PutTo(m_titleOverlay, Offset.Left(10f));

            m_difficultyTitle = builder.NewTxt("Diff").SetAlignment(TextAnchor.MiddleRight)
                .SetTextStyle(builder.Style.Global.TextControls)
                .PutTo(m_titleOverlay, Offset.Right(30f));

            // The info icon sits just right of the difficulty text; its tooltip text is filled per
            // map in SetMap.
            var infoIcon = builder.NewPanel("Info")
                .SetBackground("Assets/Unity/UserInterface/General/Info128.png")
                .PutToRightMiddleOf(m_difficultyTitle, UnityExtensions.Vector2(15), Offset.Right(-20f));
            m_diffTooltip = builder.AddTooltipFor(infoIcon);

            var bottomOverlay = builder.NewPanel("OverlayBottom")
                .SetBackground(ColorRgba.Black.SetA(240))
                .PutToBottomOf(imageContainer, imageMargin);

            m_islandSize = builder.NewTxt("Size").SetText("").SetAlignment(TextAnchor.MiddleLeft)
                .SetTextStyle(builder.Style.Global.TextControls)
                .PutTo(bottomOverlay, Offset.Left(10f));


            var resourcesPanel = builder.NewPanel("Resources").SetBackground(ColorRgba.Black.SetA(90))
                .PutToRightOf(imageAndResources, resourceWidth - 10);
            m_resourcesContainer = builder.NewStackContainer("Container")
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.Dynamic)
                .SetItemSpacing(5f)
                .PutToTopOf(resourcesPanel, 0, Offset.Top(10));

            var descPanel = builder.NewPanel("Desc").SetBackground(ColorRgba.Black.SetA(90)).AppendTo(m_container, 80);
            m_dscTxt = builder.NewTxt("DiffDesc")
                .SetTextStyle(builder.Style.Global.TextMedium.Extend(fontStyle: FontStyle.Italic)).SetAlignment(TextAnchor.MiddleCenter)
                .BestFitEnabled(builder.Style.Global.TextMedium.FontSize)
                .PutTo(descPanel, Offset.LeftRight(10f));

            // The separator is 2 × dashesWidth + 30 wide, which equals the detail width minus 80:
            // a gradient line on each side and a 20-pixel symbol in the middle.
            float dashesWidth = (MapSelectionTab.MAP_DETAIL_WIDTH - 20 - 10 - 80) / 2;
            const int dashesHeight = 1;
            var dashesPanel = builder.NewPanel("separator")
                        .AppendTo(m_container, new Vector2(2f * dashesWidth + 20 + 10, 20f), ContainerPosition.MiddleOrCenter);
            builder.NewIconContainer("left")
                .SetIcon("Assets/Unity/UserInterface/General/HorizontalGradientToLeft48.png", false)
                .PutToLeftMiddleOf(dashesPanel, new Vector2(dashesWidth, dashesHeight));

            builder.NewIconContainer("symbol")
                .SetIcon("Assets/Unity/UserInterface/General/Tradable128.png", true)
                .PutToCenterMiddleOf(dashesPanel, new Vector2(20, 20));

            builder.NewIconContainer("right")
                .SetIcon("Assets/Unity/UserInterface/General/HorizontalGradientToRight48.png", false)
                .PutToRightMiddleOf(dashesPanel, new Vector2(dashesWidth, dashesHeight));

            // Starts at zero height; it is resized after the settings are added, once the column
            // height is known.
            var diffModifiers = builder.NewPanel("Prefs").AppendTo(m_container, Height: 0);

            var leftContainer = builder.NewStackContainer("leftContainer")
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                .SetItemSpacing(10f)
                .PutToLeftOf(diffModifiers, 230, Offset.Left(50f));

            // Right column starts at 330 = 50 left offset + 230 left column width + 50 gap.
            var rightContainer = builder.NewStackContainer("rightContainer")
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                .SetItemSpacing(10f)
                .PutToLeftOf(diffModifiers, 230, Offset.Left(330f));


            // Each call adds one titled dropdown to a column and registers an observer for its
            // config value.
            AddDifficultySetting(builder, IslandMapDifficultyConfig.CellHeightsBiasInfo, leftContainer, ref updaterBuilder);
            AddDifficultySetting(builder, IslandMapDifficultyConfig.MineableResourceSizeBonusInfo, rightContainer, ref updaterBuilder);

            // Updating
            Updater = updaterBuilder.Build(SyncFrequency.OncePerDayRealTime);

            // Sizes update
            m_container.UpdateItemHeight(diffModifiers, leftContainer.GetDynamicHeight());
            // Must run last, after every item has been appended, so the dynamic height includes
            // them all.
            this.SetHeight(m_container.GetDynamicHeight());
        }

        /// <summary>
        /// Builds a titled dropdown whose options come from configInfo.Options, and links it both
        /// ways to m_config through configInfo's setter and value provider.
        /// </summary>
        private void AddDifficultySetting<T>(UiBuilder builder, DiffSettingInfo<T, IslandMapDifficultyConfig> configInfo,
            StackContainer parent, ref UpdaterBuilder updaterBuilder) {
            Panel container = builder.NewPanel("Option", parent).AppendTo(parent, Height: 30 + Dropdwn.HEIGHT);

            AddOptionTitle(builder, configInfo.Title, configInfo.Tooltip, container);
            var dropdown = builder.NewDropdown("Dropdown", container)
                .AddOptions(configInfo.Options.Select(s => configInfo.CreateLabel(s)).ToList())
                .PutToBottomOf(container, 30f, Offset.Left(10) + Offset.Right(20));

            // A user pick maps the index back to the option value, stores it in m_config and
            // recolors the label.
            dropdown.OnValueChange((index) => {
                T newValue = configInfo.Options[index];
                configInfo.SetValue(m_config, newValue);
                SetDifficulty(newValue);
            });

            // Colors the dropdown label by the difficulty rating of the chosen value.
            void SetDifficulty(T value) {
                PropDifficultyRating preferenceRating = configInfo.GetDifficultyRating(value);
                ColorRgba color = GetColor(builder, preferenceRating);
                dropdown.SetLabelTextColor(color);
            }
            // Reads the current value from m_config; the handler selects it without notifying, so
            // the user-change handler above does not write the same value back.
            updaterBuilder.Observe(() => configInfo.ValueProvider(m_config)).Do((value) => {
                int indexOfValue = Array.IndexOf(configInfo.Options, value);
                // A value outside the options, e.g. one copied from a map's config, cannot be
                // selected, so it is logged and shown as plain label text instead.
                if (indexOfValue < 0) {
                    Log.Error($"Value {value} is not included in options of {configInfo.Title.Value}");
                    dropdown.Label.SetText(configInfo.CreateLabel(value));
                }
                else {
                    dropdown.SetValueWithoutNotify(indexOfValue);
                }
                SetDifficulty(value);
            });
        }

        /// <summary>
        /// Easy maps to green and Hard to orange; Normal and any other rating use the title color.
        /// </summary>
        private ColorRgba GetColor(UiBuilder builder, PropDifficultyRating preferenceRating) {
            return preferenceRating switch {
                PropDifficultyRating.Easy => builder.Style.Global.GreenForDark,
                PropDifficultyRating.Normal => builder.Style.Global.Title.Color,
                PropDifficultyRating.Hard => builder.Style.Global.OrangeText,
                _ => builder.Style.Global.Title.Color
            };

        }

        private void AddOptionTitle(UiBuilder builder, LocStrFormatted title, LocStrFormatted tooltip, Panel parent) {
            Txt titleTxt = builder.NewTxt("Title").SetText(title)
                .SetAlignment(TextAnchor.MiddleLeft).SetTextStyle(builder.Style.Global.TextControls)
                .EnableRichText().PutToTopOf(parent, 30f);

            // The tooltip and its info icon are added only when the tooltip text is not empty.
            if (tooltip.IsNotEmpty) {
                var tts = builder.AddTooltipForTitle(titleTxt, showInfoIcon: true);
                tts.SetText(tooltip);
            }
        }

        /// <summary>
        /// Fills every view from the given map; the dropdowns follow the copied config values on
        /// the Updater's next run, not here.
        /// </summary>
        public void SetMap(StaticIslandMapPreviewData map) {
            m_currentMapData = map;
            m_mapImg.SetIcon(map.PreviewPrefabPath, false);
            m_mapTitle.SetText(map.Name);
            m_difficultyTitle.SetText(map.Difficulty);
            m_diffTooltip.SetText(map.DifficultyTooltip);
            m_islandSize.SetText(Tr.MapIslandSize.Format(map.Width, map.Height).Value);
            m_dscTxt.SetText(map.Description);

            // Rows are removed and returned to the cache before new ones are taken, so the pooled
            // views are reused for the new list.
            m_resourcesContainer.ClearAll();
            m_resourcesCache.ReturnAll();
            foreach (var resource in map.Resources) {
                ResourceItem item = m_resourcesCache.GetView();
                item.SetData(new ProductProto.ID(resource.Key), new QuantityLarge(resource.Value));
                // One 20-pixel row per resource entry, in the order map.Resources yields them.
                m_resourcesContainer.Append(item, 20);
            }

            // Field values are copied, so dropdown edits change m_config and leave the map's own
            // DifficultyConfig untouched.
            m_config.CellHeightsBias = map.DifficultyConfig.CellHeightsBias;
            m_config.MineableResourceSizeBonus = map.DifficultyConfig.MineableResourceSizeBonus;
        }

        /// <summary>
        /// Returns the live instance; later dropdown changes or SetMap calls alter it.
        /// </summary>
        public IslandMapDifficultyConfig GetConfig() => m_config;

        /// <summary>
        /// The zoom view is driven only while shown; it gets a render step then an input step each
        /// call.
        /// </summary>
        public void RenderUpdate(GameTime time) {
            if (m_zoomView.IsVisible) {
                m_zoomView.RenderUpdate(time);
                m_zoomView.InputUpdate();
            }
        }

        internal class ResourceItem : IUiElement {
            private readonly Panel m_container;
            private readonly Txt m_resourceInfo;
            private readonly IconContainer m_icon;
            public GameObject GameObject { get { return m_container.GameObject; } }
            public RectTransform RectTransform { get { return m_container.RectTransform; } }

            /// <summary>
            /// A row with a 20-pixel icon on the left and a right-aligned amount.
            /// </summary>
            public ResourceItem(UiBuilder builder) {
                m_container = builder.NewPanel("Container");
                m_icon = builder.NewIconContainer("Icon").PutToLeftMiddleOf(m_container, UnityExtensions.Vector2(20), Offset.Left(10));
                m_resourceInfo = builder.NewTxt("Title").SetAlignment(TextAnchor.MiddleRight)
                    .SetTextStyle(builder.Style.Global.TextControls)
                    .PutTo(m_container, Offset.Right(10));
            }

            public void SetData(ProductProto.ID productId, QuantityLarge quantity) {
                // The icon file name is the product id with the "Product_" prefix removed.
                string resource = productId.Value.Replace("Product_", "");
                m_icon.SetIcon($"Assets/Base/Products/Icons/{resource}.svg", true);

                // Amount in thousands, then rounded down to keep three leading digits: 1,234,567 →
                // 1234 → 1200 → "1,200k"; 456,789 → 456 → 450; 99,999 → 99.
                long quantityInUi = quantity.Value / 1000;
                long rounded = (quantityInUi >= 1000) ? ((quantityInUi / 100) * 100) :
                    ((quantityInUi >= 100) ? ((quantityInUi / 10) * 10) : quantityInUi);
                m_resourceInfo.SetText($"{rounded.ToString("N0", LocalizationManager.CurrentCultureInfo)}k");
            }
        }

        /// <summary>
        /// Doubles a per-mille value into a Fix32 fraction: 250 → 500 / 1000 = 0.5.
        /// </summary>
        internal static Fix32 DoubledPerMille(int value) {
            return (value * 2).ToFix32() / 1000;
        }
    }
}
