// Stand-in for Unity's event system types: the data and handler interfaces the host calls.
namespace UnityEngine.EventSystems {
  public class BaseEventData { }

  /// <summary>
  /// PointerEventData is built here with no arguments, unlike Unity, whose constructor takes an
  /// EventSystem.
  /// </summary>
  public class PointerEventData : BaseEventData {
    public enum InputButton {
      Left = 0,
      Right = 1,
      Middle = 2,
    }

    public InputButton button { get; set; }

    public int clickCount { get; set; } = 1;
  }

  public interface IEventSystemHandler { }

  public interface IPointerClickHandler : IEventSystemHandler {
    void OnPointerClick(PointerEventData eventData);
  }

  public interface IPointerEnterHandler : IEventSystemHandler {
    void OnPointerEnter(PointerEventData eventData);
  }

  public interface IPointerExitHandler : IEventSystemHandler {
    void OnPointerExit(PointerEventData eventData);
  }

  public interface IDeselectHandler : IEventSystemHandler {
    void OnDeselect(BaseEventData eventData);
  }

  public abstract class UIBehaviour : MonoBehaviour {
    public bool IsActive() => isActiveAndEnabled;
  }
}
