using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Styles;
using UnityEngine;

namespace Brarario.Unity.UserInterface.Style {
  /// <summary>
  /// Every style value of the game's UI.
  /// </summary>
  public class UiStyle {
    public GlobalStyle Global { get; } = new GlobalStyle();
    public PanelStyle Panel { get; } = new PanelStyle();
    public ToolbarStyle Toolbar { get; } = new ToolbarStyle();
    public SaveLoadStyle SaveLoad { get; } = new SaveLoadStyle();
    public StatisticsStyle Statistics { get; } = new StatisticsStyle();
    public MainMenuStyle MainMenu { get; } = new MainMenuStyle();

    public class GlobalStyle {
      public readonly ColorRgba DefaultPanelTextColor = (ColorRgba)0xE0E0E0;
      public readonly ColorRgba DangerClr = (ColorRgba)0xE05050;
      public readonly ColorRgba GreenForDark = (ColorRgba)0x7FD46A;
      public readonly ColorRgba OrangeText = (ColorRgba)0xF0A040;
      public readonly ColorRgba WindowBg = (ColorRgba)0x262626;
      public readonly ColorRgba TitleBarBg = (ColorRgba)0x1C1C1C;
      public readonly ColorRgba TooltipBg = (ColorRgba)0x101010;
      public readonly ColorRgba ControlBg = (ColorRgba)0x353535;
      public readonly TextStyle Text;
      public readonly TextStyle TextControls;
      public readonly TextStyle TextMedium;
      public readonly TextStyle Title;
      public readonly BtnStyle PrimaryBtn;
      public readonly BtnStyle GeneralBtn;
      public readonly BtnStyle DangerBtn;
      public readonly BtnStyle ListMenuBtn;
      public readonly TxtFieldStyle LightTxtFieldStyle;

      public GlobalStyle() {
        Text = new TextStyle(DefaultPanelTextColor, 13);
        TextControls = new TextStyle(DefaultPanelTextColor, 14);
        TextMedium = new TextStyle(DefaultPanelTextColor, 16);
        Title = new TextStyle((ColorRgba)0xFFFFFF, 18, FontStyle.Bold);
        PrimaryBtn = new BtnStyle(new TextStyle((ColorRgba)0xFFFFFF, 15, FontStyle.Bold), null, (ColorRgba)0x3C6E3C);
        GeneralBtn = new BtnStyle(new TextStyle(DefaultPanelTextColor, 15), null, (ColorRgba)0x474747);
        DangerBtn = new BtnStyle(new TextStyle((ColorRgba)0xFFFFFF, 15, FontStyle.Bold), null, (ColorRgba)0x8C2F2F);
        ListMenuBtn = new BtnStyle(new TextStyle(DefaultPanelTextColor, 14), null, (ColorRgba)0x2E2E2E);
        LightTxtFieldStyle = new TxtFieldStyle(new TextStyle(DefaultPanelTextColor, 14), (ColorRgba)0x4A4A4A);
      }
    }

    public class PanelStyle {
      public readonly SliderStyle Slider = new SliderStyle((ColorRgba)0x353535, (ColorRgba)0x6A9A4A);
      public readonly float LineHeight = 30f;
      public readonly float Padding = 10f;
    }

    public class ToolbarStyle {
      public readonly int GameMenuButtonsHeight = 40;
      public readonly Offset GameMenuButtonsOffset = Offset.LeftRight(20);
    }

    public class SaveLoadStyle {
      public readonly ColorRgba BottomBtnsHolderBg = (ColorRgba)0x1F1F1F;
      public readonly float BottomBtnsHolderHeight = 60f;
      public readonly float WindowWidth = 700f;
      public readonly float WindowHeight = 600f;
      public readonly float TableRowHeight = 30f;
      public readonly float SaveNameColumnWidth = 450f;
      public readonly float ModifiedColumnWidth = 220f;
      public readonly Vector2 InputFieldSize = new Vector2(350, 30);
    }

    public class StatisticsStyle {
      public readonly IconStyle VideoSettingsIcon = new IconStyle("Assets/Unity/UserInterface/General/Video.svg", null);
      public readonly IconStyle AudioSettingsIcon = new IconStyle("Assets/Unity/UserInterface/General/Audio.svg", null);
      public readonly IconStyle ControlsSettingsIcon = new IconStyle("Assets/Unity/UserInterface/General/Keyboard.svg", null);
      public readonly IconStyle GeneralSettingsIcon = new IconStyle("Assets/Unity/UserInterface/General/Settings.svg", null);
    }

    public class MainMenuStyle {
      public readonly BtnStyle PrimaryMainMenuButton = new BtnStyle(new TextStyle((ColorRgba)0xFFD66B, 16, FontStyle.Bold), null, (ColorRgba)0x2B2B2B);
      public readonly BtnStyle SideMainMenuButton = new BtnStyle(new TextStyle((ColorRgba)0xE0E0E0, 14), null, (ColorRgba)0x333333);
    }
  }
}
