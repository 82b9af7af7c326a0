/*
 * Builds a wizard tab with a vertical menu of map preview buttons on the left and a MapDetail
 * panel filling the rest. Each MapMenuItem reports clicks to onMapSelected, which records the
 * chosen map, passes it to MapDetail and marks only the clicked item as selected. BuildUi selects
 * the first item right away, so the tab expects at least one map. GetMapConfig and
 * GetDifficultyConfig read from the current map and from MapDetail, so they only work after
 * BuildUi. RenderUpdate forwards each frame to MapDetail.
 */
using System;
using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Map;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Tabs;
using Brarario.Unity.UiFramework.Styles;
using Brarario.Unity.UserInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Brarario.Unity.MainMenu.Wizard {

    internal class MapSelectionTab : Tab {
        public static readonly Vector2 PREVIEW_SIZE = new Vector2(200, 100);
        public static readonly float PREVIEW_OFFSET = 10;

        /// <summary>
        /// 200 + 2 * 10 = 220: the preview width plus padding on both sides, and the detail panel
        /// gets the rest of the wizard window's width.
        /// </summary>
        public static readonly float MENU_WIDTH = PREVIEW_SIZE.x + 2 * PREVIEW_OFFSET;
        public static readonly float MAP_DETAIL_WIDTH = NewGameWizardView.WINDOW_WIDTH - MENU_WIDTH;
        private StaticIslandMapPreviewData m_currentMap;
        private MapDetail m_mapDetail;
        private readonly Lyst<MapMenuItem> m_items;
        private readonly ImmutableArray<StaticIslandMapPreviewData> m_maps;

        internal MapSelectionTab(ImmutableArray<StaticIslandMapPreviewData> maps)
            : base(nameof(MapSelectionTab)) {
            m_items = new Lyst<MapMenuItem>();
            m_maps = maps;
        }

        public StaticIslandMapProviderConfig GetMapConfig() {
            return m_currentMap.GetConfig();
        }

        public IslandMapDifficultyConfig GetDifficultyConfig() {
            return m_mapDetail.GetConfig();
        }

        protected override void BuildUi() {
            var menu = Builder.NewStackContainer("Maps")
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.StaticDirectionAligned)
                .SetInnerPadding(Offset.All(PREVIEW_OFFSET))
                .SetItemSpacing(PREVIEW_OFFSET)
                .PutToLeftOf(this, MENU_WIDTH);
            foreach (StaticIslandMapPreviewData map in m_maps) {
                // Items are 100 tall, which is PREVIEW_SIZE.y, and are separated and padded by
                // PREVIEW_OFFSET.
                var item = new MapMenuItem(Builder, map, onMapSelected).AppendTo(menu, PREVIEW_SIZE.y);
                m_items.Add(item);
            }

            m_mapDetail = new MapDetail(this, Builder).PutTo(this, Offset.Left(MENU_WIDTH));
            // MapDetail's updater is registered with this tab, so it runs together with the tab's
            // other updaters.
            AddUpdater(m_mapDetail.Updater);
            // m_currentMap is still unset here, so the early-return check in onMapSelected lets
            // this first selection through.
            onMapSelected(m_items.First);
        }

        /// <summary>
        /// A map preview button with a dark title overlay and a border that shows only while the
        /// item is selected.
        /// </summary>
        internal class MapMenuItem : IUiElement {
            private readonly Panel m_container;
            private bool m_isSelected;
            private bool m_isHovered;
            public readonly StaticIslandMapPreviewData Data;
            private readonly Panel m_highlight;
            private readonly Btn m_btn;

            public GameObject GameObject => m_container.GameObject;
            public RectTransform RectTransform => m_container.RectTransform;

            public MapMenuItem(UiBuilder builder, StaticIslandMapPreviewData data, Action<MapMenuItem> onClick) {
                Data = data;
                m_container = builder.NewPanel("Container");
                m_btn = builder.NewBtn("Btn", null)
                             .OnClick(() => onClick(this))
                             .DropShadow()
                             .SetOnMouseEnterLeaveActions(onMouseEnter, onMouseLeave)
                             .PutTo(m_container);
                var img = builder.NewIconContainer("Img")
                            .SetIcon(data.PreviewPrefabPath, true)
                            .PutTo(m_btn);

                // Makes the preview image the button's target graphic, so the button's visual
                // states apply to the image.
                m_btn.SetTargetGraphic(img.RectTransform.GetComponent<Graphic>());
                var overlay = builder.NewPanel("Overlay")
                                  .SetBackground(ColorRgba.Black.SetA(240))
                                  .PutToTopOf(img, 25);
                builder.NewTxt("Title")
                    .SetText(data.Name)
                    .SetAlignment(TextAnchor.MiddleCenter)
                    .SetTextStyle(builder.Style.Global.TextControls)
                    .PutTo(overlay);
                m_highlight = builder.NewPanel("border")
                    .SetBorderStyle(new BorderStyle(new ColorRgba(0x9A8630), 1))
                    .PutTo(img);
                updateSelection();
            }

            /// <summary>
            /// When hovered or selected, the button fills its container; otherwise it is inset by 6
            /// left and right and 3 top and bottom, so it appears to grow on hover.
            /// </summary>
            private void updateSelection() {
                if (m_isHovered || m_isSelected) {
                    m_btn.PutTo(m_container);
                } else {
                    m_btn.PutTo(m_container, Offset.LeftRight(6) + Offset.TopBottom(3));
                }

                m_highlight.SetVisibility(m_isSelected);
            }

            private void onMouseEnter() {
                m_isHovered = true;
                updateSelection();
            }

            private void onMouseLeave() {
                m_isHovered = false;
                updateSelection();
            }

            public void SetSelected(bool isSelected) {
                m_isSelected = isSelected;
                updateSelection();
            }
        }

        /// <summary>
        /// Clicking the map that is already current returns early, so MapDetail is not reset and
        /// the selection states stay as they are.
        /// </summary>
        private void onMapSelected(MapMenuItem itemSelected) {
            if (m_currentMap == itemSelected.Data) {
                return;
            }

            m_currentMap = itemSelected.Data;
            m_mapDetail.SetMap(m_currentMap);
            foreach (MapMenuItem item in m_items) {
                item.SetSelected(item == itemSelected);
            }
        }

        /// <summary>
        /// MapDetail needs its own per-frame update in addition to the base tab's.
        /// </summary>
        public override void RenderUpdate(GameTime gameTime) {
            base.RenderUpdate(gameTime);
            m_mapDetail.RenderUpdate(gameTime);
        }
    }
}
