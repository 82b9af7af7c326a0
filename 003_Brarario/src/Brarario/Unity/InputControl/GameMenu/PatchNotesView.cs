/*
 * Shows the changelog in a window, with a scrollable list of version sections on the left and the
 * selected section's text on the right. BuildWindowContent parses the changelog once and groups
 * consecutive entries by base version into m_logs. It builds one TitleView per section in
 * m_titles, so both lists share indices. Entries before an optional marker version count as new:
 * they get their own text style, and their section's title gets a circle icon. Clicking a title
 * runs openPatchNotes, and Escape hides the window.
 */
using System;
using Brarario.Base.Mods;
using Brarario.Collections;
using Brarario.Core;
using Brarario.Core.Entities;
using Brarario.Core.GameLoop;
using Brarario.Core.Utils;
using Brarario.Localization;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu
{
    // PatchNotes message view.
    internal partial class PatchNotesView : WindowView
    {
        private const float TITLES_WIDTH = 200f;
        private const float TEXT_LINE_SPACING = 1.2f;

        /// <summary>
        /// Text wrap width, set in BuildWindowContent and used by openPatchNotes to measure
        /// heights.
        /// </summary>
        private float m_textWidth;

        private readonly LocStrFormatted m_title;
        private readonly string m_markAsNewAllVersionsAfter;
        private int? m_selectedIndex;
        private Txt m_newText;
        private Txt m_oldText;
        private Panel m_textsWrapper;
        private readonly Lyst<PatchSetData> m_logs;
        private readonly Lyst<TitleView> m_titles;

        internal PatchNotesView(LocStrFormatted title, string markAsNewAllVersionsAfter = null)
            : base("PatchNotesView", FooterStyle.Round)
        {
            m_logs = new Lyst<PatchSetData>();
            m_titles = new Lyst<TitleView>();
            m_title = title;
            // Null becomes an empty string so the value can always be cleaned and compared.
            m_markAsNewAllVersionsAfter = markAsNewAllVersionsAfter ?? "";
        }

        protected override void BuildWindowContent()
        {
            SetTitle(m_title);
            Vector2 dialogSize = ResolveWindowSizeWithScale(120);
            float width = BrararioMath.Min(dialogSize.x, 1100);
            // E.g. a 1300-wide window is capped to 1100, leaving 1100 - 220 - 50 = 830 for text.
            m_textWidth = width - (TITLES_WIDTH + 20) - 50;
            SetContentSize(width, dialogSize.y);
            PositionSelfToCenter();

            ScrollableContainer scrollableTitles = Builder
                .NewScrollableContainer("ScrollableTitles", GetContentPanel())
                .AddVerticalScrollbar()
                .PutToLeftOf(GetContentPanel(), TITLES_WIDTH, Offset.Left(10) + Offset.Top(10));

            StackContainer titlesStack = Builder
                .NewStackContainer("TitlesContainer", GetContentPanel())
                .SetStackingDirection(StackContainer.Direction.TopToBottom)
                .SetSizeMode(StackContainer.SizeMode.Dynamic)
                .SetItemSpacing(2)
                .PutToTopOf(GetContentPanel(), 0f);

            scrollableTitles.AddItemTop(titlesStack);

            ScrollableContainer scrollableInfo = Builder
                .NewScrollableContainer("ScrollableMessage", GetContentPanel())
                .AddVerticalScrollbar()
                .PutTo(GetContentPanel(), Offset.Left(TITLES_WIDTH + 20) + Offset.Right(10) + Offset.Top(10));
            // Sent to the back so it sits behind the scrolled text.
            Builder
                .NewPanel("MessageBg", scrollableInfo)
                .SetBackground((ColorRgba)0x2E2E2E)
                .PutTo(scrollableInfo, default(Offset))
                .SendToBack();

            string markAsNewAllVersionsAfter = ChangelogUtils.GetCleanVersionStr(m_markAsNewAllVersionsAfter);
            // Marking is on only when a marker was given, and it stays on until the entry matching
            // it; if no entry matches, every entry is new.
            bool markAsNew = markAsNewAllVersionsAfter.IsNotEmpty();
            // Marking state when the current section began; it is reset after each flush, once the
            // reverse check has used it, so it describes the next section.
            bool sectionHasNew = markAsNew;

            string majorVersion = null;

            Lyst<string> newPatches = new Lyst<string>();
            Lyst<string> oldPatches = new Lyst<string>();

            // Flushes the collected entries as one section, separated by three newlines, then
            // clears both lists for the next section.
            void makeNewSectionAndClear()
            {
                if (!sectionHasNew)
                {
                    // Sections begun after the marker entry was reached, or every section when no
                    // marker is given, list their entries in reversed parse order.
                    newPatches.Reverse();
                    oldPatches.Reverse();
                }

                sectionHasNew = markAsNew;

                m_logs.Add(new PatchSetData
                {
                    VersionName = majorVersion,
                    NewChangeLogs = newPatches.JoinStrings("\n\n\n"),
                    OldChangeLogs = oldPatches.JoinStrings("\n\n\n"),
                });
                newPatches.Clear();
                oldPatches.Clear();
            }

            foreach (var nameValue in ChangelogUtils.ParseChangelog())
            {
                string versionName = ChangelogUtils.GetCleanVersionStr(nameValue.Key); // nameValue.Key: version
                // Versions differing only by trailing HOTFIX_SUFFIX_LETTERS characters share one
                // section.
                string versionNameWithoutSuffix = versionName.TrimEnd(ChangelogUtils.HOTFIX_SUFFIX_LETTERS);

                if (majorVersion == null)
                {
                    majorVersion = versionNameWithoutSuffix;
                }
                else if (versionNameWithoutSuffix != majorVersion)
                {
                    // A base change closes the previous section, so only consecutive entries
                    // group; a base that reappears later starts another section.
                    makeNewSectionAndClear();

                    majorVersion = versionNameWithoutSuffix;
                }

                // Marking stops before the marker entry is filed, so the marker itself counts as
                // old.
                if (versionName == markAsNewAllVersionsAfter)
                {
                    markAsNew = false;
                }

                if (markAsNew)
                {
                    newPatches.Add(nameValue.Value);
                }
                else
                {
                    oldPatches.Add(nameValue.Value);
                }
            }

            // Flushes the last section; an empty changelog leaves m_logs empty.
            if (majorVersion != null)
            {
                makeNewSectionAndClear();
            }

            int index = 0;
            foreach (PatchSetData data in m_logs)
            {
                // The index ties each click to the same position in m_logs and m_titles; only
                // sections with new entries get the circle icon.
                var title = new TitleView(titlesStack, Builder, data.VersionName, index, openPatchNotes,
                    data.NewChangeLogs.IsNotEmpty());
                m_titles.Add(title);
                titlesStack.Append(title, height: 30);

                index++;
            }

            // Both blocks share one wrapper so they scroll together at the measured wrap width.
            m_textsWrapper = Builder.NewPanel("Wrapper").SetWidth(m_textWidth);
            m_newText = Builder
                .NewTxt("Text")
                .SetTextStyle(Builder.Style.Global.TextMedium.Extend((ColorRgba)0xF1C68A, fontSize: 15))
                .SetLineSpacing(TEXT_LINE_SPACING)
                .PutTo(m_textsWrapper, default(Offset));
            m_oldText = Builder
                .NewTxt("Text")
                .SetTextStyle(Builder.Style.Global.TextMedium.Extend(fontSize: 15))
                .SetLineSpacing(TEXT_LINE_SPACING)
                .PutTo(m_textsWrapper, default(Offset));
            scrollableInfo.AddItemTopCenter(m_textsWrapper);

            // Skipped when empty, since openPatchNotes indexes both lists directly.
            if (m_logs.Count > 0)
            {
                openPatchNotes(index: 0);
            }
        }

        /// <summary>
        /// Moves the selection to index, loads that section's texts and sizes the wrapper to fit;
        /// index must be valid in m_titles and m_logs.
        /// </summary>
        private void openPatchNotes(int index)
        {
            if (m_selectedIndex.HasValue)
            {
                m_titles[m_selectedIndex.Value].Deselect();
            }
            m_titles[index].Select();
            m_selectedIndex = index;

            const float height = 20f;
            float textHeight = 0f;
            float newHeight = 0f;
            float oldHeight = 0f;

            string newText = m_logs[index].NewChangeLogs;
            m_newText.SetText(newText);
            if (newText.IsNotEmpty())
            {
                newHeight = m_newText.GetPreferedHeight(m_textWidth);
                // Each non-empty block reserves 20 above and 20 below for its offsets.
                textHeight += 2 * height;
            }

            string oldText = m_logs[index].OldChangeLogs;
            m_oldText.SetText(oldText);
            if (oldText.IsNotEmpty())
            {
                oldHeight = m_oldText.GetPreferedHeight(m_textWidth);
                textHeight += 2 * height;
            }

            // E.g. heights 300 and 500 give a wrapper of 300 + 500 + 80 = 880; an empty new block
            // gives 0 + 500 + 40 = 540.
            m_newText.PutToTopOf(m_textsWrapper, newHeight, Offset.TopBottom(height));
            m_oldText.PutToBottomOf(m_textsWrapper, oldHeight, Offset.TopBottom(height));
            m_textsWrapper.SetHeight(newHeight + oldHeight + textHeight);
        }

        public override void RenderUpdate(GameTime gameTime)
        {
            base.RenderUpdate(gameTime);

            // Runs the close callback if one is set, then hides the window.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseButtonClick.ValueOrNull?.Invoke();
                Hide();
            }
        }

        private partial class TitleView : IUiElement
        {
            /// <summary>
            /// Layout goes through the button, so the stack positions the button itself.
            /// </summary>
            public GameObject GameObject => m_btn.GameObject;
            public RectTransform RectTransform => m_btn.RectTransform;

            private readonly Btn m_btn;
            private readonly IconContainer m_selectedIcon;
            private readonly Option<IconContainer> m_newIcon;
            private readonly UiBuilder m_builder;

            public TitleView(IUiElement parent, UiBuilder builder, string title, int index, Action<int> onClick,
                bool showAsNew)
            {
                m_builder = builder;
                // Leading spaces keep the text clear of the icons at the button's left edge.
                m_btn = builder.NewBtn("Title", parent)
                    .SetText("     " + title)
                    .SetButtonStyle(builder.Style.Global.ListMenuBtn)
                    .SetTextAlignment(TextAnchor.MiddleLeft)
                    .OnClick(() => onClick(index));

                if (showAsNew)
                {
                    m_newIcon = builder.NewIconContainer("New")
                        .SetIcon("Assets/Unity/UserInterface/General/Circle.svg", (ColorRgba)0xFFAF0B)
                        .PutToLeftMiddleOf(m_btn, 8.Vector2(), Offset.Left(5));
                }

                // The selected icon shares the circle's spot and stays hidden until the title is
                // selected.
                m_selectedIcon = builder.NewIconContainer("Selected")
                    .SetIcon("Assets/Unity/UserInterface/General/ResArrow128.png", (ColorRgba)0xFFFFFF)
                    .PutToLeftMiddleOf(m_btn, 14.Vector2(), Offset.Left(5));
                m_selectedIcon.Hide();
            }

            /// <summary>
            /// Restores the unselected look: enabled button, hidden selected icon, normal list
            /// style.
            /// </summary>
            public void Deselect()
            {
                m_btn.SetEnabled(true);
                m_selectedIcon.Hide();
                m_btn.SetButtonStyle(m_builder.Style.Global.ListMenuBtn);
            }
        }

        /// <summary>
        /// One section: its base version name plus its new and old entries, each joined into one
        /// string.
        /// </summary>
        private struct PatchSetData
        {
            public string VersionName;
            public string NewChangeLogs;
            public string OldChangeLogs;
        }
    }
}
