/*
 * A window that shows a 2048×1024 map preview inside a scrollable container and zooms it with the
 * mouse wheel toward the cursor. SetMapAndShow sizes the window to the screen, sets the smallest
 * zoom to the scale that fits the image, and starts there. InputUpdate records the target scale
 * and the zoom point under the cursor; RenderUpdate eases the current scale toward that target
 * each frame and shifts the image so the zoom point stays still. The owner must call both every
 * frame while it is visible.
 */
using System.Linq;
using Brarario.Collections;
using Brarario.Core.Map;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;

namespace Brarario.Unity.MainMenu.Wizard {
    class MapZoomView : WindowView {
        private static readonly Vector2 IMAGE_SIZE = new Vector2(2048, 1024);
        private float m_minZoom = 0.5f;
        private float m_maxZoom = 2f;
        private float m_targetScale;
        // variable to keep track of zoom velocity for SmoothDamp()
        private float m_zoomVelocity;
        private Vector3 m_zoomPoint;

        private ScrollableContainer m_scrollableContainer;
        private IconContainer m_image;

        internal MapZoomView() : base("MapZoomView", WindowView.FooterStyle.None, false) { }

        protected override void BuildWindowContent()
        {
            this.PositionSelfToCenter(shouldAdjustSize: true);
            m_image = Builder.NewIconContainer("Image");
            // Wheel scrolling is turned off so the wheel only zooms, and zero deceleration stops
            // scrolling the moment dragging ends.
            m_scrollableContainer = Builder.NewScrollableContainer("ScrollableContainer")
                .DisableScrollByMouseWheel()
                .SetDecelerationRate(0)
                .PutTo(GetContentPanel(), Offset.Bottom(55f));
            m_scrollableContainer.AddItem(
                m_image,
                VerticalPosition.Middle, HorizontalPosition.Center,
                shouldGrow: true);
            m_image.SetSize(IMAGE_SIZE);

            Panel bottomButtonsPanel = Builder.NewPanel("BottomButtonsPanel").SetBackground(Style.SaveLoad.BottomBtnsHolderBg)
                .PutToBottomOf(GetContentPanel(), 55);

            var backBtn = CustomButtons.NewReturnBtn(Builder).OnClick(this.Hide);
            backBtn.PutToLeftMiddleOf(bottomButtonsPanel, backBtn.GetOptimalSize() + new Vector2(20, 5), Offset.Left(20));
        }

        public void SetMapAndShow(StaticIslandMapPreviewData data) {
            // Width is the resolved window width capped at the image width, and height is half of
            // it. Example: 1600 wide gives 1600 × 800, and minimum zoom = min(1600/2048, 800/1024,
            // 1) = 0.78125.
            float width = BrararioMath.Min(this.ResolveWindowSize(100f).x, IMAGE_SIZE.x);
            float height = width / 2.0f;
            Vector2 desiredWindowSize = new Vector2(width, height);
            // Adds 55 pixels for the bottom button bar.
            SetContentSize(desiredWindowSize + new Vector2(0, 55));

            this.m_minZoom = BrararioMath.Min(BrararioMath.Min(desiredWindowSize.x / IMAGE_SIZE.x, desiredWindowSize.y / IMAGE_SIZE.y), 1.0f);
            this.m_targetScale = this.m_minZoom;

            SetTitle(data.Name);
            m_image.SetIcon(data.PreviewPrefabPath, false);

            this.Show();
        }

        public override void RenderUpdate(Brarario.Core.GameTime gameTime) {
            // decide how much the image needs to be zoomed
            float initialScale = m_image.RectTransform.localScale.x;
            // Eases toward the target over about 0.1 seconds, carrying the velocity between
            // frames.
            float scale = Mathf.SmoothDamp(initialScale, this.m_targetScale, ref m_zoomVelocity, 0.1f);
            
            // scale the image's transform
            m_image.RectTransform.localScale = new Vector3(scale, scale, 1);

            // move the image's pivot towards the zoom point
            Vector2 beforeZoom = this.m_zoomPoint * initialScale;
            Vector2 afterZoom = this.m_zoomPoint * scale;
            Vector2 diff = afterZoom - beforeZoom;
            m_image.RectTransform.localPosition -= new Vector3(diff.x, diff.y, 0);

            // force a correction on the scroll view
            this.m_scrollableContainer.FixScroll();
            base.RenderUpdate(gameTime);
        }

        public bool InputUpdate() {
            // Escape or right click closes the window and reports the input as handled.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1)) {
                this.Hide();
                return true;
            }
            // Zoom
            float zoomDelta = 1f * Input.GetAxis("MouseScroll");
            if (!zoomDelta.IsNearZero()) {
                var pos = Input.mousePosition;

                if (RectTransformUtility.RectangleContainsScreenPoint(m_scrollableContainer.RectTransform, pos)) {
                    this.m_zoomPoint = m_image.RectTransform.InverseTransformPoint(pos);
                    this.m_targetScale = BrararioMath.Clamp(m_targetScale + zoomDelta, m_minZoom, m_maxZoom);
                }
                // Wheel input counts as handled even when the cursor is outside the view and no
                // zoom happens.
                return true;
            }
            return false;
        }
    }
}
