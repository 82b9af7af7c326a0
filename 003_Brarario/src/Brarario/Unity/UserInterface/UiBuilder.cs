/*
 * UiBuilder is the factory most UI code starts from: it owns the style set, the audio database and
 * a root panel, and each New method creates one element with its default style, under the given
 * parent or, when none is given, under that root panel. The tooltip helpers attach a Tooltip to an
 * element that already exists.
 */
using Brarario.Localization;
using Brarario.Unity.Audio;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UiFramework.Components.Table;
using Brarario.Unity.UiFramework.Components.Tabs;
using Brarario.Unity.UserInterface.Style;
using UnityEngine;

namespace Brarario.Unity.UserInterface {
  /// <summary>
  /// Makes the UI elements, on the main canvas until they are placed elsewhere.
  /// </summary>
  public class UiBuilder {
    public UiBuilder(AudioDb audioDb) {
      AudioDb = audioDb;
      Style = new UiStyle();
      MainCanvas = new Panel("MainCanvas", null);
    }

    public UiStyle Style { get; }

    public AudioDb AudioDb { get; }

    public Panel MainCanvas { get; }

    private IUiElement parentOrCanvas(IUiElement parent) => parent ?? MainCanvas;

    /// <summary>
    /// Factories like this one take no parent: the element starts on the main canvas, and a later
    /// placement call reparents it.
    /// </summary>
    public Txt NewTxt(string name) => new Txt(name, MainCanvas).SetTextStyle(Style.Global.Text);

    public TxtField NewTxtField(string name, IUiElement parent) => new TxtField(name, parentOrCanvas(parent)).SetStyle(Style.Global.LightTxtFieldStyle);

    public Panel NewPanel(string name, IUiElement parent = null) => new Panel(name, parentOrCanvas(parent));

    /// <summary>
    /// GeneralBtn is the default; callers set another style afterwards.
    /// </summary>
    public Btn NewBtn(string name, IUiElement parent = null) => new Btn(this, name, parentOrCanvas(parent)).SetButtonStyle(Style.Global.GeneralBtn);

    public SwitchBtn NewSwitchBtn() => new SwitchBtn(this, "SwitchBtn", MainCanvas);

    public Slidder NewSlider(string name) => new Slidder(name, MainCanvas).SimpleSlider(Style.Panel.Slider);

    public Dropdwn NewDropdown(string name, IUiElement parent) => new Dropdwn(this, name, parentOrCanvas(parent));

    public IconContainer NewIconContainer(string name) => new IconContainer(name, MainCanvas);

    public ScrollableContainer NewScrollableContainer(string name, IUiElement parent = null) => new ScrollableContainer(name, parentOrCanvas(parent));

    public StackContainer NewStackContainer(string name, IUiElement parent = null) => new StackContainer(name, parentOrCanvas(parent));

    /// <summary>
    /// The parent is passed on unchanged, so a null one leaves the container at the scene root.
    /// </summary>
    public TabsContainer NewTabsContainer(int width, int height, IUiElement parent) => new TabsContainer(this, width, height, parent);

    public Table NewTable() => new Table(MainCanvas);

    /// <summary>
    /// A big title, with an info tooltip when one is given.
    /// </summary>
    public Txt CreateSectionTitleBig(IUiElement parent, LocStr title, LocStr? tooltip = null) {
      // Built directly under the given parent rather than on the main canvas.
      Txt txt = new Txt("SectionTitle", parent).SetText(title).SetTextStyle(Style.Global.Title).SetAlignment(TextAnchor.MiddleLeft);
      if (tooltip.HasValue) {
        AddTooltipForTitle(txt, tooltip.Value, showInfoIcon: true);
      }
      return txt;
    }

    public Tooltip AddTooltipFor(UiComponent element) => new Tooltip(this, element);

    /// <summary>
    /// A tooltip over a title; showInfoIcon adds an info icon after the title's text.
    /// </summary>
    public Tooltip AddTooltipForTitle(Txt title, LocStrFormatted? text = null, bool showInfoIcon = false) {
      var tooltip = new Tooltip(this, title);
      if (text.HasValue) {
        tooltip.SetText(text.Value);
      }
      if (showInfoIcon) {
        // The 15 by 15 icon sits at the right middle of the title's rect, its right edge on the
        // title's right edge.
        new IconContainer("Info", title).SetIcon("Assets/Unity/UserInterface/General/Info128.png").PutToRightMiddleOf(title, new Vector2(15, 15));
      }
      return tooltip;
    }

    /// <summary>
    /// Wraps a plain string in LocStrFormatted and adds no info icon.
    /// </summary>
    public Tooltip AddTooltipForTitle(Txt title, string text) => AddTooltipForTitle(title, new LocStrFormatted(text));
  }
}
