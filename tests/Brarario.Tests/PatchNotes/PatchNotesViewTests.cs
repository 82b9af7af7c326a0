/*
 * Tests PatchNotesView on the changelog file shipped next to the test binaries. open builds and
 * shows a view that marks as new every version after the given one; suffixed versions are grouped
 * under their base version, so 0.3.0b and 0.3.0a share the 0.3.0 section. The helpers read the
 * section title buttons, whether the first title shows its selection arrow, and the two note texts
 * of the shown section from top to bottom.
 */
using System;
using System.IO;
using System.Linq;
using Brarario.Unity;
using Brarario.Unity.Audio;
using Brarario.Unity.InputControl.GameMenu;
using Brarario.Unity.UserInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace BrararioTests.PatchNotes {
  /// <summary>
  /// On the shipped changelog: 0.3.1, 0.3.0b, 0.3.0a, 0.3.0, 0.2.0, 0.1.0.
  /// </summary>
  public class PatchNotesViewTests {
    /// <summary>
    /// Expected note text of each version as it appears in the changelog; SEP is the gap between
    /// versions joined in one section.
    /// </summary>
    private const string V031 = "- Patch notes in the main menu and in the in-game menu, with new versions marked.\n"
      + "- The in-game menu opens and closes with Escape.";
    private const string V030B = "- Fixed the load menu listing a save twice after overwriting it.";
    private const string V030A = "- Fixed mods staying disabled after enabling them in the settings.";
    private const string V030 = "- Mods: enable mods in the settings and pick them when starting a new game.\n"
      + "- Saves remember their mods and warn when one is missing.";
    private const string SEP = "\n\n\n";

    public PatchNotesViewTests() {
      StandInHost.Reset();
    }

    [Fact]
    public void Opens_sections_of_base_versions_with_the_first_selected_and_new_notes_marked() {
      PatchNotesView view = open("0.3.0a");
      Button[] titles = titlesOf(view);

      Assert.Equal(new[] { "0.3.1", "0.3.0", "0.2.0", "0.1.0" }, titles.Select(t => textOf(t.gameObject).Trim()));
      // With 0.3.0a as marker, 0.3.1 and 0.3.0b are newer, so the 0.3.1 and 0.3.0 sections get a
      // New mark, and the first section, being shown, has a title that cannot be clicked.
      Assert.Equal(new[] { true, true, false, false }, titles.Select(t => t.transform.Find("New") != null));
      Assert.Equal(new[] { false, true, true, true }, titles.Select(t => t.interactable));
      Assert.True(firstShowsArrow(titles));
      Assert.Equal((V031, ""), textsOf(view));
    }

    [Fact]
    public void Marker_version_and_everything_after_it_are_old() {
      PatchNotesView view = open("0.3.0a");
      Button[] titles = titlesOf(view);

      click(titles[1]);

      Assert.True(titles[0].interactable);
      Assert.False(firstShowsArrow(titles));
      Assert.False(titles[1].interactable);
      // In the 0.3.0 section only 0.3.0b is above the marker and goes to the top; 0.3.0a itself
      // and 0.3.0 go to the bottom as old.
      Assert.Equal((V030B, V030A + SEP + V030), textsOf(view));
    }

    [Fact]
    public void Sections_without_new_notes_are_reversed() {
      PatchNotesView view = open("v0.3.1");
      Button[] titles = titlesOf(view);

      Assert.DoesNotContain(titles, t => t.transform.Find("New") != null);
      Assert.Equal(("", V031), textsOf(view));
      click(titles[1]);
      // With v0.3.1 as marker nothing is new, so every note goes to the bottom text, oldest
      // version first: 0.3.0, then 0.3.0a, then 0.3.0b.
      Assert.Equal(("", V030 + SEP + V030A + SEP + V030B), textsOf(view));
    }

    [Fact]
    public void Empty_changelog_gives_no_sections() {
      string path = Path.Combine(AppContext.BaseDirectory, "Data", "changelog.txt");
      string shipped = File.ReadAllText(path);
      // The changelog is emptied for this test only and written back in finally, so other tests
      // still read the shipped text even if this one fails.
      File.WriteAllText(path, "");
      try {
        PatchNotesView view = open("0.3.0");

        Assert.Empty(titlesOf(view));
        Assert.Equal(("", ""), textsOf(view));
      }
      finally {
        File.WriteAllText(path, shipped);
      }
    }

    private static PatchNotesView open(string markAsNewAllVersionsAfter) {
      var view = new PatchNotesView(Tr.PatchNotes, markAsNewAllVersionsAfter);
      view.BuildUi(new UiBuilder(new AudioDb()));
      view.Show();
      return view;
    }

    private static Button[] titlesOf(PatchNotesView view) =>
      view.GameObject.GetComponentsInChildren<Button>(true).Where(b => b.gameObject.name == "Title").ToArray();

    private static bool firstShowsArrow(Button[] titles) => titles[0].transform.Find("Selected").gameObject.activeSelf;

    private static string textOf(GameObject go) => go.transform.Find("Text").GetComponent<Text>().text;

    /// <summary>
    /// The new notes (at the top) and the old notes (at the bottom) of the shown section.
    /// </summary>
    private static (string, string) textsOf(PatchNotesView view) {
      // Note texts are the Text children of Wrapper objects, sorted by anchorMin.y from high to
      // low, so index 0 is the upper (new) text and index 1 the lower (old) one.
      Text[] texts = view.GameObject.GetComponentsInChildren<Text>(true).Where(t => t.transform.parent.gameObject.name == "Wrapper")
        .OrderByDescending(t => ((RectTransform)t.transform).anchorMin.y).ToArray();
      return (texts[0].text, texts[1].text);
    }

    private static void click(Button button) => button.OnPointerClick(new PointerEventData());
  }
}
